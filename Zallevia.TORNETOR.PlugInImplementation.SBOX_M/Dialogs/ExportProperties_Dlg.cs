/*
 * Shows a dialog that exports a recorded MultiSequenz either as one AVI video or as single image
 * files. The constructor copies the player's times and the plug-in preferences into fields and
 * builds the codec list. Load fills the combos and calls the two Update methods, which push the
 * fields into the controls, while the control handlers write edits back into the fields and call
 * Update again. Export_Video and Export_Images each run a worker through a ProgressWindow and turn
 * its numeric result into a message: the AVI worker measures and lays out one row per device, then
 * draws and writes every frame, and the image worker saves matching images as files. Closed writes
 * the fields back into the preferences.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using AviFile = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs
{
    /// <summary>
    /// Dialog that exports a MultiSequenz as an AVI or as single image files. It loads its settings
    /// from the plug-in preferences when built and writes them back when closed.
    /// </summary>
    public class ExportProperties_Dlg : Form
    {
        /// <summary>
        /// InitializeComponent creates every control field below. Translate uses fixed key strings
        /// that repeat most of these names, so renaming a field does not change its translation
        /// key.
        /// </summary>
        private Button m_oBtnOKClose;
        /// <summary>
        /// A docked label at the top that only shows the translated explanation text and takes no
        /// input.
        /// </summary>
        private Label m_oTbInfo;
        /// <summary>
        /// Starts Export_Video. UpdateExportVideoControls enables it only while a MultiSequenz is
        /// present.
        /// </summary>
        private Button m_oBtnExportVideo;
        /// <summary>
        /// Holds the video and the image tab page. The selected tab does not affect either export,
        /// because each page has its own export button.
        /// </summary>
        private TabControl m_oTabCtrlExportTypes;
        private TabPage m_oTabPageVideo;
        private TabPage m_oTabPageImages;
        /// <summary>
        /// Starts Export_Images. It is enabled together with the video button in
        /// UpdateExportVideoControls, not in UpdateExportImagesControls.
        /// </summary>
        private Button m_oBtnExportImages;
        private Panel m_oPnlExportProperties;
        private Label m_oLblExportInfo;
        /// <summary>
        /// Filled once in Load with name, remark, start, stop and current time of the sequence. It
        /// stays empty when no sequence was given.
        /// </summary>
        private ListView m_oLstVExportInfo;
        private ColumnHeader m_oColItemText;
        private ColumnHeader m_oColItemValue;
        /// <summary>
        /// The two radio buttons mirror m_bExportImagesAll: All exports every image between begin
        /// and end, and Current exports the images found at m_oTime_ExportCurrent.
        /// </summary>
        private RadioButton m_oBtnExportImages_All;
        private RadioButton m_oBtnExportImages_Current;
        /// <summary>
        /// Disabled in the designer, so the image path is changed only through the browse button
        /// and is never typed.
        /// </summary>
        private TextBox m_oTbExportImages_Path;
        private Button m_oBtnExportImages_Path_Browse;
        private Label m_oLblExportImages_Path_Title;
        private Label m_oLblExportImages_Name_Title;
        /// <summary>
        /// Its TextChanged handler copies every edit into m_strExportImagesName, placeholders
        /// included, and the worker expands them later.
        /// </summary>
        private TextBox m_oTbExportImages_Name;
        private Label m_oLblExportImages_Format_Title;
        /// <summary>
        /// Load adds .jpg, .bmp, .gif, .png and .tif in that order, giving the indices 0..4 that
        /// Export_Worker_Images switches on.
        /// </summary>
        private ComboBox m_oCmbBExportImages_Format;
        private Label m_oLblExportImages_Name_Title2;
        /// <summary>
        /// Despite its prefix this is a disabled TextBox, so the video path is changed only through
        /// the browse button.
        /// </summary>
        private TextBox m_oLblExportVideo_Path;
        private Label m_oLblExportVideo_Path_Title;
        private Label m_oLblExportVideo_Name_Title;
        /// <summary>
        /// Holds the CodecProperties objects themselves, so the combo shows whatever text their
        /// ToString returns.
        /// </summary>
        private ComboBox m_oCmbBExportVideo_Format;
        private TextBox m_oTbExportVideo_Name;
        private Label m_oLblExportVideo_Format_Title;
        private Label m_oLblExportVideo_Name_Title2;
        private Button m_oBtnExportVideo_Path_Browse;
        /// <summary>
        /// The title check box and the four data check boxes each map to one bit of the two style
        /// fields, and UpdateExportVideoControls keeps them in step with those bits.
        /// </summary>
        private CheckBox m_oChBExportStyle_DeviceName;
        private CheckBox m_oChBExportStyle_DeviceTime;
        private CheckBox m_oChBExportStyle_DeviceIOData;
        private CheckBox m_oChBExportStyle_VideoTime;
        /// <summary>
        /// Its range of 0..10000 comes from the designer. It is shown only while the chosen codec
        /// reports QualitySupport.
        /// </summary>
        private TrackBar m_oTrBExportVideo_CodecQuality;
        private Label m_oLblExportVideo_CodecQuality_Title;
        private Button m_oBtnExportVideo_FormatInfo;
        private Button m_oBtnExportVideo_CodecSettings;
        private Label m_oLblExportVideo_CodecQuality_Value;
        /// <summary>
        /// Holds the six size entries that Load adds. Index 0 keeps the computed frame size.
        /// </summary>
        private ComboBox m_oCmbBExportVideo_ImageSize;
        private Label m_oLblExportVideo_ImageSize_Title;
        private Label m_oLblExportStyle_Title;
        /// <summary>
        /// Shows m_dExportVideo_Speed, and can be edited only while the typed speed is used rather
        /// than the player speed.
        /// </summary>
        private TextBox m_oTbExportVideo_Speed;
        private Label m_oLblExportVideo_Speed_Title;
        /// <summary>
        /// Enabled only while ShowExportVideo_Speed_FromPlayer is true. Otherwise
        /// UpdateExportVideoControls disables it.
        /// </summary>
        private CheckBox m_oChbExportVideo_Speed_FromPlayer;
        private Label m_oTbExportVideo_Speed_Unit;
        /// <summary>
        /// Disabled while the player speed is used, because the direction then comes from the sign
        /// of the player speed.
        /// </summary>
        private CheckBox m_oChbExportVideo_Backwards;
        private CheckBox m_oChBExportStyle_DeviceParameters;

        /// <summary>
        /// Cannot be null after construction. It supplies preferences, translations and help
        /// support, and is passed to each ProgressWindow.
        /// </summary>
        private PlugInModule_SBOX_M m_oPlugInModule;
        /// <summary>
        /// The video worker moves this time through the range, so after a video export it no longer
        /// holds the player's position.
        /// </summary>
        protected DateTime m_oTime_ExportCurrent;
        /// <summary>
        /// Begin and end bound both workers. The video loops run while the current time lies in
        /// [begin, end], and the image worker keeps images whose time lies in that range, both ends
        /// included.
        /// </summary>
        protected DateTime m_oTime_ExportBeginn;
        protected DateTime m_oTime_ExportEnd;
        /// <summary>
        /// The reference time for the Rel_Marker display. It is also passed to ExportData_Draw for
        /// V0101 data.
        /// </summary>
        protected DateTime m_oTime_Marker;
        /// <summary>
        /// Selects how FormatDateTime renders times in the progress text and in the video title,
        /// and which numeric format the overlay receives.
        /// </summary>
        protected Time_RangePosition_Ctrl.eDisplayType_Time m_eDisplayType_Time;
        /// <summary>
        /// Export_Video builds it from path and name, and Export_Worker_AVI reads it to open the
        /// AVI and for the progress text. It must therefore be set before the worker starts.
        /// </summary>
        private string m_strExportVideoFileName_Temp;
        /// <summary>
        /// It is assigned null and set nowhere else in this class, so Dispose skips it.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// May be null. The export buttons are then disabled, and both workers end with result 3.
        /// </summary>
        protected MultiSequenz m_oMultiSequenz = null;
        /// <summary>
        /// The list holds AviFile.Avi.CodecProperties. Its index is the stored video format index
        /// and the format combo index.
        /// </summary>
        private ArrayList m_oaCodecProperties = new ArrayList();
        /// <summary>
        /// When true, Export_Video overwrites an existing AVI without asking.
        /// </summary>
        protected bool m_bSilentMode = false;
        /// <summary>
        /// The value -1 means all devices. Any other value is the index of the one device in
        /// SingleSequenzList to export.
        /// </summary>
        private int m_iDisplayType_Device = -1;
        /// <summary>
        /// Path and name pattern of the AVI. The name may contain %R, %D and %T, which Export_Video
        /// replaces before appending .avi.
        /// </summary>
        protected string m_strExportVideoPath = "";
        protected string m_strExportVideoName = "";
        /// <summary>
        /// Index into m_oaCodecProperties and into the format combo. Index 0 is the uncompressed
        /// entry.
        /// </summary>
        protected int m_iExportVideo_Format = 0;
        /// <summary>
        /// The quality range is 0..10000, as on the track bar.
        /// </summary>
        protected int m_iExportVideo_Quality = 10000;
        /// <summary>
        /// Index of the size combo. Index 0 keeps the computed frame size, and 1..5 are the fixed
        /// sizes the AVI worker switches on.
        /// </summary>
        protected int m_iExportVideo_ImageSize = 0;
        /// <summary>
        /// Bit 0 of the title style shows the title. In the data style, bits 0..3 show name,
        /// status, IO variables and parameters.
        /// </summary>
        protected int m_iExportVideoTitle_Style = 1;
        protected int m_iExportVideoData_Style = 1;
        /// <summary>
        /// Whether the "from player" option is offered. It is set from the constructor argument.
        /// </summary>
        protected bool m_bShowExportVideo_Speed_FromPlayer = true;
        /// <summary>
        /// When true, UpdateExportVideoControls overwrites speed and direction from
        /// m_dExportVideo_Speed_FromPlayer.
        /// </summary>
        protected bool m_bUseExportVideo_Speed_FromPlayer = true;
        /// <summary>
        /// The signed player speed. A negative value means backwards playback.
        /// </summary>
        protected double m_dExportVideo_Speed_FromPlayer = 100d;
        /// <summary>
        /// Seconds of recording per second of video. The Validated handler and
        /// UpdateExportVideoControls keep it as a magnitude, and the direction is held separately.
        /// </summary>
        protected double m_dExportVideo_Speed = 100d;
        protected bool m_bExportVideo_Speed_Backwards = false;
        /// <summary>
        /// The fixed rate of the written AVI. Playback speed changes the recording time per frame,
        /// not this rate.
        /// </summary>
        protected uint m_uiExportAVIFrameRate = 25u;
        protected int m_iExportVideo_FramePeriodMilliSec = 50;
        /// <summary>
        /// The image export settings are loaded from and stored back to the preferences in the same
        /// way as the video settings.
        /// </summary>
        protected string m_strExportImagesPath = "";
        protected string m_strExportImagesName = "";
        protected bool m_bExportImagesAll = true;
        /// <summary>
        /// Index 0..4 into the image format combo. Any other value makes the worker write JPEG.
        /// </summary>
        protected int m_iExportImages_Format = 0;

        /// <summary>
        /// Everything the export methods read is loaded here rather than in Load, so Export_Video
        /// and Export_Images read only values this constructor set.
        /// </summary>
        public ExportProperties_Dlg(PlugInModule_SBOX_M oPlugInModule, MultiSequenz oMultiSequenz, bool bSilentMode, bool bShowExportVideo_Speed_FromPlayer, double dExportVideo_Speed_FromPlayer)
        {
            // Without the plug-in module there are no preferences, translations or help, so a null
            // module is rejected at once.
            if (oPlugInModule == null)
                throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "ExportProperties_Dlg(): Contructor was called with null reference");
            // Both references are stored before InitializeComponent and Translate, because
            // Translate and the help setup read m_oPlugInModule.
            m_oPlugInModule = oPlugInModule;
            m_oMultiSequenz = oMultiSequenz;

            // Creates the controls and wires their events. No handler runs yet, because no control
            // value is changed before Load.
            InitializeComponent();

            // The wait cursor covers translation, the preference reads and the codec query below.
            // It is restored at the end of the constructor.
            Cursor oOldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            m_oPlugInModule.AddHelpSupport(this);
            // Translate runs after InitializeComponent, so its translated texts replace the
            // designer's German defaults.
            Translate();

            // The constructor arguments are stored before the speed preferences are read, because
            // the branch below tests ShowExportVideo_Speed_FromPlayer, which returns the field set
            // here.
            m_bSilentMode = bSilentMode;
            m_bShowExportVideo_Speed_FromPlayer = bShowExportVideo_Speed_FromPlayer;
            m_dExportVideo_Speed_FromPlayer = dExportVideo_Speed_FromPlayer;
            // The typed speed is read from the preferences even when the player speed will be
            // used, because UpdateExportVideoControls replaces it in that case.
            m_dExportVideo_Speed = m_oPlugInModule.Preferences.ExportVideo_Speed;
            // The "use player speed" choice is taken from the preferences only when the option is
            // offered. Otherwise it is forced off, so the typed speed is used.
            if (ShowExportVideo_Speed_FromPlayer)
                m_bUseExportVideo_Speed_FromPlayer = m_oPlugInModule.Preferences.UseExportVideo_Speed_FromPlayer;
            else
                m_bUseExportVideo_Speed_FromPlayer = false;
            // The stored direction is kept only for the typed speed. With the player speed,
            // UpdateExportVideoControls takes the direction from the sign of the player speed.
            m_bExportVideo_Speed_Backwards = m_oPlugInModule.Preferences.ExportVideo_Speed_Backwards;

            // Without a sequence, the times stay DateTime's default, and the device index stays
            // -1, which means all devices.
            if (MultiSequenz != null)
            {
                // DateTime is a value type, so these are copies. Moving the player after
                // construction does not change the export range.
                m_oTime_ExportBeginn = MultiSequenz.Play_StartTime;
                m_oTime_ExportEnd = MultiSequenz.Play_StopTime;
                m_oTime_ExportCurrent = MultiSequenz.Play_CurrentTime;
                m_oTime_Marker = MultiSequenz.Play_MarkerTime;
                // The player's selected single sequence becomes the device filter. Callers may
                // override it through DisplayType_Device before exporting.
                m_iDisplayType_Device = MultiSequenz.Play_SelectedSingleSequenzIndex;
            }
            // The video overlay shows absolute times unless a caller sets DisplayType_Time after
            // construction.
            m_eDisplayType_Time = Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithoutDate;

            // The image settings are copied without checks. UpdateExportImagesControls later puts
            // them into the controls as they are.
            m_strExportImagesPath = m_oPlugInModule.Preferences.ExportImagesPath;
            m_strExportImagesName = m_oPlugInModule.Preferences.ExportImagesName;
            m_bExportImagesAll = m_oPlugInModule.Preferences.ExportImagesAll;
            m_iExportImages_Format = m_oPlugInModule.Preferences.ExportImages_Format;

            // Stored indices are taken as they are. UpdateExportVideoControls later clamps the
            // format to the codec list and the quality to the track bar range.
            m_strExportVideoPath = m_oPlugInModule.Preferences.ExportVideoPath;
            m_strExportVideoName = m_oPlugInModule.Preferences.ExportVideoName;
            m_iExportVideo_Format = m_oPlugInModule.Preferences.ExportVideo_Format;
            m_iExportVideo_Quality = m_oPlugInModule.Preferences.ExportVideo_Quality;
            m_iExportVideo_ImageSize = m_oPlugInModule.Preferences.ExportVideo_ImageSize;
            // The two style values are bit fields. The check box handlers change only single bits
            // of them.
            m_iExportVideoTitle_Style = m_oPlugInModule.Preferences.ExportVideoTitle_Style;
            m_iExportVideoData_Style = m_oPlugInModule.Preferences.ExportVideoData_Style;

            // Emptying the list first leaves the uncompressed entry added next at index 0.
            m_oaCodecProperties.Clear();
            // The uncompressed entry is inserted before the query, so a stored format index 0
            // always means uncompressed AVI.
            AviFile.Avi.CodecProperties oUncompressed = new AviFile.Avi.CodecProperties(default(AviFile.Avi.ICINFO), PlugInModule.Translate("ExportProperties_Dlg.VideoFormat_Uncompressed", "Unkomprimiert"), 0u, false, false, false);
            // The entry is built with a default ICINFO and a translated name. The worker never
            // reads its codec data, because index 0 takes the uncompressed branch.
            m_oaCodecProperties.Add(oUncompressed);
            // The list is passed by ref. The entries added after index 0 are the codecs that the
            // format combo offers and that Export_Worker_AVI selects by index.
            AviFile.Avi.QueryCodecInfos(ref m_oaCodecProperties);

            // Restores the cursor that was active before the constructor set the wait cursor.
            Cursor.Current = oOldCursor;
        }

        /// <summary>
        /// Releases the designer container, if there is one, before the base form disposes its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all controls with fixed pixel positions and German default texts, and wires each
        /// control event to its handler. Translate replaces the visible texts afterwards. The
        /// handlers fire whenever Load or the Update methods set Checked, Text or SelectedIndex, so
        /// each handler must accept being called during that synchronisation.
        /// </summary>
        private void InitializeComponent()
        {
            ResourceManager resources = new ResourceManager(typeof(ExportProperties_Dlg));
            m_oBtnOKClose = new Button();
            m_oBtnExportVideo = new Button();
            m_oTbInfo = new Label();
            m_oTabCtrlExportTypes = new TabControl();
            m_oTabPageVideo = new TabPage();
            m_oChbExportVideo_Backwards = new CheckBox();
            m_oChbExportVideo_Speed_FromPlayer = new CheckBox();
            m_oTbExportVideo_Speed = new TextBox();
            m_oLblExportVideo_Speed_Title = new Label();
            m_oLblExportStyle_Title = new Label();
            m_oTrBExportVideo_CodecQuality = new TrackBar();
            m_oLblExportVideo_Name_Title2 = new Label();
            m_oCmbBExportVideo_Format = new ComboBox();
            m_oLblExportVideo_Path = new TextBox();
            m_oLblExportVideo_Path_Title = new Label();
            m_oBtnExportVideo_Path_Browse = new Button();
            m_oTbExportVideo_Name = new TextBox();
            m_oLblExportVideo_Name_Title = new Label();
            m_oLblExportVideo_Format_Title = new Label();
            m_oLblExportVideo_CodecQuality_Title = new Label();
            m_oLblExportVideo_CodecQuality_Value = new Label();
            m_oBtnExportVideo_FormatInfo = new Button();
            m_oBtnExportVideo_CodecSettings = new Button();
            m_oCmbBExportVideo_ImageSize = new ComboBox();
            m_oLblExportVideo_ImageSize_Title = new Label();
            m_oChBExportStyle_DeviceTime = new CheckBox();
            m_oChBExportStyle_DeviceIOData = new CheckBox();
            m_oChBExportStyle_DeviceName = new CheckBox();
            m_oChBExportStyle_VideoTime = new CheckBox();
            m_oTbExportVideo_Speed_Unit = new Label();
            m_oChBExportStyle_DeviceParameters = new CheckBox();
            m_oTabPageImages = new TabPage();
            m_oCmbBExportImages_Format = new ComboBox();
            m_oLblExportImages_Name_Title2 = new Label();
            m_oTbExportImages_Path = new TextBox();
            m_oLblExportImages_Path_Title = new Label();
            m_oBtnExportImages_All = new RadioButton();
            m_oBtnExportImages = new Button();
            m_oBtnExportImages_Current = new RadioButton();
            m_oBtnExportImages_Path_Browse = new Button();
            m_oTbExportImages_Name = new TextBox();
            m_oLblExportImages_Name_Title = new Label();
            m_oLblExportImages_Format_Title = new Label();
            m_oPnlExportProperties = new Panel();
            m_oLstVExportInfo = new ListView();
            m_oColItemText = new ColumnHeader();
            m_oColItemValue = new ColumnHeader();
            m_oLblExportInfo = new Label();
            m_oTabCtrlExportTypes.SuspendLayout();
            m_oTabPageVideo.SuspendLayout();
            ((ISupportInitialize)m_oTrBExportVideo_CodecQuality).BeginInit();
            m_oTabPageImages.SuspendLayout();
            m_oPnlExportProperties.SuspendLayout();
            SuspendLayout();
            //
            // m_oBtnOKClose
            //
            m_oBtnOKClose.DialogResult = DialogResult.OK;
            m_oBtnOKClose.ImeMode = ImeMode.NoControl;
            m_oBtnOKClose.Location = new Point(464, 672);
            m_oBtnOKClose.Name = "m_oBtnOKClose";
            m_oBtnOKClose.Size = new Size(112, 24);
            m_oBtnOKClose.TabIndex = 3;
            m_oBtnOKClose.Text = "Schliessen";
            //
            // m_oBtnExportVideo
            //
            m_oBtnExportVideo.ImeMode = ImeMode.NoControl;
            m_oBtnExportVideo.Location = new Point(464, 432);
            m_oBtnExportVideo.Name = "m_oBtnExportVideo";
            m_oBtnExportVideo.Size = new Size(112, 24);
            m_oBtnExportVideo.TabIndex = 3;
            m_oBtnExportVideo.Text = "Exportieren";
            m_oBtnExportVideo.Click += new EventHandler(m_oBtnExportVideo_Click);
            //
            // m_oTbInfo
            //
            m_oTbInfo.BorderStyle = BorderStyle.Fixed3D;
            m_oTbInfo.Dock = DockStyle.Top;
            m_oTbInfo.Location = new Point(0, 0);
            m_oTbInfo.Name = "m_oTbInfo";
            m_oTbInfo.Size = new Size(592, 72);
            m_oTbInfo.TabIndex = 4;
            m_oTbInfo.Text = "Beim Exportieren können Sie die ausgewählte Aufnahme je nach Auswahl als Video oder als Einzelbilder exportieren. Dabei werden die im Player verwendeten Eingestellungen, wie z.B. Start- und Endzeit, Geschwindigkeit, ausgewähltes Gerät etc. verwendet.";
            m_oTbInfo.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oTabCtrlExportTypes
            //
            m_oTabCtrlExportTypes.Controls.Add(m_oTabPageVideo);
            m_oTabCtrlExportTypes.Controls.Add(m_oTabPageImages);
            m_oTabCtrlExportTypes.Dock = DockStyle.Top;
            m_oTabCtrlExportTypes.Location = new Point(0, 176);
            m_oTabCtrlExportTypes.Name = "m_oTabCtrlExportTypes";
            m_oTabCtrlExportTypes.SelectedIndex = 0;
            m_oTabCtrlExportTypes.Size = new Size(592, 488);
            m_oTabCtrlExportTypes.TabIndex = 5;
            //
            // m_oTabPageVideo
            //
            m_oTabPageVideo.Controls.Add(m_oChbExportVideo_Backwards);
            m_oTabPageVideo.Controls.Add(m_oChbExportVideo_Speed_FromPlayer);
            m_oTabPageVideo.Controls.Add(m_oTbExportVideo_Speed);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Speed_Title);
            m_oTabPageVideo.Controls.Add(m_oLblExportStyle_Title);
            m_oTabPageVideo.Controls.Add(m_oTrBExportVideo_CodecQuality);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Name_Title2);
            m_oTabPageVideo.Controls.Add(m_oCmbBExportVideo_Format);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Path);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Path_Title);
            m_oTabPageVideo.Controls.Add(m_oBtnExportVideo_Path_Browse);
            m_oTabPageVideo.Controls.Add(m_oTbExportVideo_Name);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Name_Title);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_Format_Title);
            m_oTabPageVideo.Controls.Add(m_oBtnExportVideo);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_CodecQuality_Title);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_CodecQuality_Value);
            m_oTabPageVideo.Controls.Add(m_oBtnExportVideo_FormatInfo);
            m_oTabPageVideo.Controls.Add(m_oBtnExportVideo_CodecSettings);
            m_oTabPageVideo.Controls.Add(m_oCmbBExportVideo_ImageSize);
            m_oTabPageVideo.Controls.Add(m_oLblExportVideo_ImageSize_Title);
            m_oTabPageVideo.Controls.Add(m_oChBExportStyle_DeviceTime);
            m_oTabPageVideo.Controls.Add(m_oChBExportStyle_DeviceIOData);
            m_oTabPageVideo.Controls.Add(m_oChBExportStyle_DeviceName);
            m_oTabPageVideo.Controls.Add(m_oChBExportStyle_VideoTime);
            m_oTabPageVideo.Controls.Add(m_oTbExportVideo_Speed_Unit);
            m_oTabPageVideo.Controls.Add(m_oChBExportStyle_DeviceParameters);
            m_oTabPageVideo.Location = new Point(4, 22);
            m_oTabPageVideo.Name = "m_oTabPageVideo";
            m_oTabPageVideo.Size = new Size(584, 462);
            m_oTabPageVideo.TabIndex = 0;
            m_oTabPageVideo.Text = "Export als Video";
            //
            // m_oChbExportVideo_Backwards
            //
            m_oChbExportVideo_Backwards.Location = new Point(112, 256);
            m_oChbExportVideo_Backwards.Name = "m_oChbExportVideo_Backwards";
            m_oChbExportVideo_Backwards.Size = new Size(328, 21);
            m_oChbExportVideo_Backwards.TabIndex = 29;
            m_oChbExportVideo_Backwards.Text = "Wiedergabe rückwärts";
            m_oChbExportVideo_Backwards.CheckedChanged += new EventHandler(m_oChbExportVideo_Backwards_CheckedChanged);
            //
            // m_oChbExportVideo_Speed_FromPlayer
            //
            m_oChbExportVideo_Speed_FromPlayer.Location = new Point(112, 208);
            m_oChbExportVideo_Speed_FromPlayer.Name = "m_oChbExportVideo_Speed_FromPlayer";
            m_oChbExportVideo_Speed_FromPlayer.Size = new Size(328, 21);
            m_oChbExportVideo_Speed_FromPlayer.TabIndex = 28;
            m_oChbExportVideo_Speed_FromPlayer.Text = "von Player übernehmen";
            m_oChbExportVideo_Speed_FromPlayer.CheckedChanged += new EventHandler(m_oChbExportVideo_Speed_FromPlayer_CheckedChanged);
            //
            // m_oTbExportVideo_Speed
            //
            m_oTbExportVideo_Speed.Location = new Point(112, 232);
            m_oTbExportVideo_Speed.Name = "m_oTbExportVideo_Speed";
            m_oTbExportVideo_Speed.Size = new Size(112, 20);
            m_oTbExportVideo_Speed.TabIndex = 27;
            m_oTbExportVideo_Speed.Text = "textBox1";
            m_oTbExportVideo_Speed.Validating += new CancelEventHandler(m_oTbExportVideo_Speed_Validating);
            m_oTbExportVideo_Speed.Validated += new EventHandler(m_oTbExportVideo_Speed_Validated);
            m_oTbExportVideo_Speed.TextChanged += new EventHandler(m_oTbExportVideo_Speed_TextChanged);
            //
            // m_oLblExportVideo_Speed_Title
            //
            m_oLblExportVideo_Speed_Title.Location = new Point(8, 208);
            m_oLblExportVideo_Speed_Title.Name = "m_oLblExportVideo_Speed_Title";
            m_oLblExportVideo_Speed_Title.Size = new Size(104, 21);
            m_oLblExportVideo_Speed_Title.TabIndex = 26;
            m_oLblExportVideo_Speed_Title.Text = "Geschwindigkeit:";
            m_oLblExportVideo_Speed_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oLblExportStyle_Title
            //
            m_oLblExportStyle_Title.Location = new Point(8, 288);
            m_oLblExportStyle_Title.Name = "m_oLblExportStyle_Title";
            m_oLblExportStyle_Title.Size = new Size(432, 21);
            m_oLblExportStyle_Title.TabIndex = 21;
            m_oLblExportStyle_Title.Text = "Datenanzeige in Video:";
            m_oLblExportStyle_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oTrBExportVideo_CodecQuality
            //
            m_oTrBExportVideo_CodecQuality.AutoSize = false;
            m_oTrBExportVideo_CodecQuality.Location = new Point(112, 144);
            m_oTrBExportVideo_CodecQuality.Maximum = 10000;
            m_oTrBExportVideo_CodecQuality.Name = "m_oTrBExportVideo_CodecQuality";
            m_oTrBExportVideo_CodecQuality.Size = new Size(288, 24);
            m_oTrBExportVideo_CodecQuality.TabIndex = 20;
            m_oTrBExportVideo_CodecQuality.TickStyle = TickStyle.None;
            m_oTrBExportVideo_CodecQuality.Scroll += new EventHandler(m_oTrBExportVideo_CodecQuality_Scroll);
            //
            // m_oLblExportVideo_Name_Title2
            //
            m_oLblExportVideo_Name_Title2.Location = new Point(112, 72);
            m_oLblExportVideo_Name_Title2.Name = "m_oLblExportVideo_Name_Title2";
            m_oLblExportVideo_Name_Title2.Size = new Size(328, 32);
            m_oLblExportVideo_Name_Title2.TabIndex = 17;
            m_oLblExportVideo_Name_Title2.Text = "Auto-Text: %R = Aufnahmename %D = Aufnahmedatum,  %T = Aufnahmezeit";
            //
            // m_oCmbBExportVideo_Format
            //
            m_oCmbBExportVideo_Format.Location = new Point(112, 112);
            m_oCmbBExportVideo_Format.Name = "m_oCmbBExportVideo_Format";
            m_oCmbBExportVideo_Format.Size = new Size(328, 21);
            m_oCmbBExportVideo_Format.TabIndex = 16;
            m_oCmbBExportVideo_Format.SelectedIndexChanged += new EventHandler(m_oCmbBExportVideo_Format_SelectedIndexChanged);
            //
            // m_oLblExportVideo_Path
            //
            m_oLblExportVideo_Path.Enabled = false;
            m_oLblExportVideo_Path.Location = new Point(112, 16);
            m_oLblExportVideo_Path.Name = "m_oLblExportVideo_Path";
            m_oLblExportVideo_Path.Size = new Size(328, 20);
            m_oLblExportVideo_Path.TabIndex = 14;
            m_oLblExportVideo_Path.Text = "textBox1";
            //
            // m_oLblExportVideo_Path_Title
            //
            m_oLblExportVideo_Path_Title.Location = new Point(8, 16);
            m_oLblExportVideo_Path_Title.Name = "m_oLblExportVideo_Path_Title";
            m_oLblExportVideo_Path_Title.Size = new Size(104, 20);
            m_oLblExportVideo_Path_Title.TabIndex = 13;
            m_oLblExportVideo_Path_Title.Text = "Verzeichnis:";
            m_oLblExportVideo_Path_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oBtnExportVideo_Path_Browse
            //
            m_oBtnExportVideo_Path_Browse.ImeMode = ImeMode.NoControl;
            m_oBtnExportVideo_Path_Browse.Location = new Point(464, 16);
            m_oBtnExportVideo_Path_Browse.Name = "m_oBtnExportVideo_Path_Browse";
            m_oBtnExportVideo_Path_Browse.Size = new Size(112, 24);
            m_oBtnExportVideo_Path_Browse.TabIndex = 10;
            m_oBtnExportVideo_Path_Browse.Text = "Ändern";
            m_oBtnExportVideo_Path_Browse.Click += new EventHandler(m_oBtnExportVideo_Path_Browse_Click);
            //
            // m_oTbExportVideo_Name
            //
            m_oTbExportVideo_Name.Location = new Point(112, 48);
            m_oTbExportVideo_Name.Name = "m_oTbExportVideo_Name";
            m_oTbExportVideo_Name.Size = new Size(328, 20);
            m_oTbExportVideo_Name.TabIndex = 15;
            m_oTbExportVideo_Name.Text = "textBox1";
            m_oTbExportVideo_Name.TextChanged += new EventHandler(m_oTbExportVideo_Name_TextChanged);
            //
            // m_oLblExportVideo_Name_Title
            //
            m_oLblExportVideo_Name_Title.Location = new Point(8, 48);
            m_oLblExportVideo_Name_Title.Name = "m_oLblExportVideo_Name_Title";
            m_oLblExportVideo_Name_Title.Size = new Size(104, 20);
            m_oLblExportVideo_Name_Title.TabIndex = 12;
            m_oLblExportVideo_Name_Title.Text = "Name:";
            m_oLblExportVideo_Name_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oLblExportVideo_Format_Title
            //
            m_oLblExportVideo_Format_Title.Location = new Point(8, 112);
            m_oLblExportVideo_Format_Title.Name = "m_oLblExportVideo_Format_Title";
            m_oLblExportVideo_Format_Title.Size = new Size(104, 21);
            m_oLblExportVideo_Format_Title.TabIndex = 11;
            m_oLblExportVideo_Format_Title.Text = "Video-Codec:";
            m_oLblExportVideo_Format_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oLblExportVideo_CodecQuality_Title
            //
            m_oLblExportVideo_CodecQuality_Title.Location = new Point(8, 144);
            m_oLblExportVideo_CodecQuality_Title.Name = "m_oLblExportVideo_CodecQuality_Title";
            m_oLblExportVideo_CodecQuality_Title.Size = new Size(104, 21);
            m_oLblExportVideo_CodecQuality_Title.TabIndex = 11;
            m_oLblExportVideo_CodecQuality_Title.Text = "Qualität:";
            m_oLblExportVideo_CodecQuality_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oLblExportVideo_CodecQuality_Value
            //
            m_oLblExportVideo_CodecQuality_Value.Location = new Point(400, 152);
            m_oLblExportVideo_CodecQuality_Value.Name = "m_oLblExportVideo_CodecQuality_Value";
            m_oLblExportVideo_CodecQuality_Value.Size = new Size(48, 21);
            m_oLblExportVideo_CodecQuality_Value.TabIndex = 11;
            m_oLblExportVideo_CodecQuality_Value.Text = "0";
            m_oLblExportVideo_CodecQuality_Value.TextAlign = ContentAlignment.MiddleCenter;
            //
            // m_oBtnExportVideo_FormatInfo
            //
            m_oBtnExportVideo_FormatInfo.ImeMode = ImeMode.NoControl;
            m_oBtnExportVideo_FormatInfo.Location = new Point(464, 112);
            m_oBtnExportVideo_FormatInfo.Name = "m_oBtnExportVideo_FormatInfo";
            m_oBtnExportVideo_FormatInfo.Size = new Size(112, 24);
            m_oBtnExportVideo_FormatInfo.TabIndex = 10;
            m_oBtnExportVideo_FormatInfo.Text = "Info";
            m_oBtnExportVideo_FormatInfo.Click += new EventHandler(m_oBtnExportVideo_FormatInfo_Click);
            //
            // m_oBtnExportVideo_CodecSettings
            //
            m_oBtnExportVideo_CodecSettings.ImeMode = ImeMode.NoControl;
            m_oBtnExportVideo_CodecSettings.Location = new Point(464, 144);
            m_oBtnExportVideo_CodecSettings.Name = "m_oBtnExportVideo_CodecSettings";
            m_oBtnExportVideo_CodecSettings.Size = new Size(112, 24);
            m_oBtnExportVideo_CodecSettings.TabIndex = 10;
            m_oBtnExportVideo_CodecSettings.Text = "Einstellungen";
            m_oBtnExportVideo_CodecSettings.Click += new EventHandler(m_oBtnExportVideo_CodecSettings_Click);
            //
            // m_oCmbBExportVideo_ImageSize
            //
            m_oCmbBExportVideo_ImageSize.Location = new Point(112, 176);
            m_oCmbBExportVideo_ImageSize.Name = "m_oCmbBExportVideo_ImageSize";
            m_oCmbBExportVideo_ImageSize.Size = new Size(328, 21);
            m_oCmbBExportVideo_ImageSize.TabIndex = 16;
            m_oCmbBExportVideo_ImageSize.SelectedIndexChanged += new EventHandler(m_oCmbBExportVideo_ImageSize_SelectedIndexChanged);
            //
            // m_oLblExportVideo_ImageSize_Title
            //
            m_oLblExportVideo_ImageSize_Title.Location = new Point(8, 176);
            m_oLblExportVideo_ImageSize_Title.Name = "m_oLblExportVideo_ImageSize_Title";
            m_oLblExportVideo_ImageSize_Title.Size = new Size(104, 21);
            m_oLblExportVideo_ImageSize_Title.TabIndex = 11;
            m_oLblExportVideo_ImageSize_Title.Text = "Bildgröße:";
            m_oLblExportVideo_ImageSize_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oChBExportStyle_DeviceTime
            //
            m_oChBExportStyle_DeviceTime.Location = new Point(112, 360);
            m_oChBExportStyle_DeviceTime.Name = "m_oChBExportStyle_DeviceTime";
            m_oChBExportStyle_DeviceTime.Size = new Size(328, 16);
            m_oChBExportStyle_DeviceTime.TabIndex = 18;
            m_oChBExportStyle_DeviceTime.Text = "Status der Bilder pro Gerät";
            m_oChBExportStyle_DeviceTime.CheckedChanged += new EventHandler(m_oChBExportStyle_DeviceTime_CheckedChanged);
            //
            // m_oChBExportStyle_DeviceIOData
            //
            m_oChBExportStyle_DeviceIOData.Location = new Point(112, 384);
            m_oChBExportStyle_DeviceIOData.Name = "m_oChBExportStyle_DeviceIOData";
            m_oChBExportStyle_DeviceIOData.Size = new Size(328, 16);
            m_oChBExportStyle_DeviceIOData.TabIndex = 18;
            m_oChBExportStyle_DeviceIOData.Text = "Variablen der Bilder pro Gerät";
            m_oChBExportStyle_DeviceIOData.CheckedChanged += new EventHandler(m_oChBExportStyle_DeviceIOData_CheckedChanged);
            //
            // m_oChBExportStyle_DeviceName
            //
            m_oChBExportStyle_DeviceName.Location = new Point(112, 336);
            m_oChBExportStyle_DeviceName.Name = "m_oChBExportStyle_DeviceName";
            m_oChBExportStyle_DeviceName.Size = new Size(328, 16);
            m_oChBExportStyle_DeviceName.TabIndex = 18;
            m_oChBExportStyle_DeviceName.Text = "Name pro Gerät";
            m_oChBExportStyle_DeviceName.CheckedChanged += new EventHandler(m_oChBExportStyle_DeviceName_CheckedChanged);
            //
            // m_oChBExportStyle_VideoTime
            //
            m_oChBExportStyle_VideoTime.Location = new Point(112, 312);
            m_oChBExportStyle_VideoTime.Name = "m_oChBExportStyle_VideoTime";
            m_oChBExportStyle_VideoTime.Size = new Size(328, 16);
            m_oChBExportStyle_VideoTime.TabIndex = 18;
            m_oChBExportStyle_VideoTime.Text = "Titelzeile mit Aufnahmename, Zeit und Geschwindigkeit";
            m_oChBExportStyle_VideoTime.CheckedChanged += new EventHandler(m_oChBExportStyle_VideoTime_CheckedChanged);
            //
            // m_oTbExportVideo_Speed_Unit
            //
            m_oTbExportVideo_Speed_Unit.Location = new Point(224, 232);
            m_oTbExportVideo_Speed_Unit.Name = "m_oTbExportVideo_Speed_Unit";
            m_oTbExportVideo_Speed_Unit.Size = new Size(208, 21);
            m_oTbExportVideo_Speed_Unit.TabIndex = 26;
            m_oTbExportVideo_Speed_Unit.Text = "s Echtzeit entsprechen 1s Video";
            m_oTbExportVideo_Speed_Unit.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oChBExportStyle_DeviceParameters
            //
            m_oChBExportStyle_DeviceParameters.Location = new Point(112, 408);
            m_oChBExportStyle_DeviceParameters.Name = "m_oChBExportStyle_DeviceParameters";
            m_oChBExportStyle_DeviceParameters.Size = new Size(328, 16);
            m_oChBExportStyle_DeviceParameters.TabIndex = 18;
            m_oChBExportStyle_DeviceParameters.Text = "Aufnahmeparameter des Geräts";
            m_oChBExportStyle_DeviceParameters.CheckedChanged += new EventHandler(m_oChBExportStyle_DeviceParameters_CheckedChanged);
            //
            // m_oTabPageImages
            //
            m_oTabPageImages.Controls.Add(m_oCmbBExportImages_Format);
            m_oTabPageImages.Controls.Add(m_oLblExportImages_Name_Title2);
            m_oTabPageImages.Controls.Add(m_oTbExportImages_Path);
            m_oTabPageImages.Controls.Add(m_oLblExportImages_Path_Title);
            m_oTabPageImages.Controls.Add(m_oBtnExportImages_All);
            m_oTabPageImages.Controls.Add(m_oBtnExportImages);
            m_oTabPageImages.Controls.Add(m_oBtnExportImages_Current);
            m_oTabPageImages.Controls.Add(m_oBtnExportImages_Path_Browse);
            m_oTabPageImages.Controls.Add(m_oTbExportImages_Name);
            m_oTabPageImages.Controls.Add(m_oLblExportImages_Name_Title);
            m_oTabPageImages.Controls.Add(m_oLblExportImages_Format_Title);
            m_oTabPageImages.Location = new Point(4, 22);
            m_oTabPageImages.Name = "m_oTabPageImages";
            m_oTabPageImages.Size = new Size(584, 462);
            m_oTabPageImages.TabIndex = 1;
            m_oTabPageImages.Text = "Export als Bilder";
            //
            // m_oCmbBExportImages_Format
            //
            m_oCmbBExportImages_Format.Location = new Point(120, 184);
            m_oCmbBExportImages_Format.Name = "m_oCmbBExportImages_Format";
            m_oCmbBExportImages_Format.Size = new Size(328, 21);
            m_oCmbBExportImages_Format.TabIndex = 9;
            m_oCmbBExportImages_Format.Text = "comboBox1";
            m_oCmbBExportImages_Format.SelectedIndexChanged += new EventHandler(m_oCmbBExportImages_Format_SelectedIndexChanged);
            //
            // m_oLblExportImages_Name_Title2
            //
            m_oLblExportImages_Name_Title2.Location = new Point(120, 136);
            m_oLblExportImages_Name_Title2.Name = "m_oLblExportImages_Name_Title2";
            m_oLblExportImages_Name_Title2.Size = new Size(328, 40);
            m_oLblExportImages_Name_Title2.TabIndex = 8;
            m_oLblExportImages_Name_Title2.Text = "Auto-Text: %R = Aufnahmename %I = Exportzähler,  %N = Gerätename,  %D = Bilddatum,  %T = Bildzeit,  %C = Bildnummer";
            //
            // m_oTbExportImages_Path
            //
            m_oTbExportImages_Path.Enabled = false;
            m_oTbExportImages_Path.Location = new Point(120, 72);
            m_oTbExportImages_Path.Name = "m_oTbExportImages_Path";
            m_oTbExportImages_Path.Size = new Size(328, 20);
            m_oTbExportImages_Path.TabIndex = 7;
            m_oTbExportImages_Path.Text = "textBox1";
            //
            // m_oLblExportImages_Path_Title
            //
            m_oLblExportImages_Path_Title.Location = new Point(16, 72);
            m_oLblExportImages_Path_Title.Name = "m_oLblExportImages_Path_Title";
            m_oLblExportImages_Path_Title.Size = new Size(104, 20);
            m_oLblExportImages_Path_Title.TabIndex = 6;
            m_oLblExportImages_Path_Title.Text = "Verzeichnis:";
            m_oLblExportImages_Path_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oBtnExportImages_All
            //
            m_oBtnExportImages_All.Location = new Point(16, 16);
            m_oBtnExportImages_All.Name = "m_oBtnExportImages_All";
            m_oBtnExportImages_All.Size = new Size(456, 16);
            m_oBtnExportImages_All.TabIndex = 5;
            m_oBtnExportImages_All.Text = "Alle Bilder zwischen aktueller Start- und Stop-Marke exportieren";
            m_oBtnExportImages_All.CheckedChanged += new EventHandler(m_oBtnExportImages_All_CheckedChanged);
            //
            // m_oBtnExportImages
            //
            m_oBtnExportImages.ImeMode = ImeMode.NoControl;
            m_oBtnExportImages.Location = new Point(464, 248);
            m_oBtnExportImages.Name = "m_oBtnExportImages";
            m_oBtnExportImages.Size = new Size(112, 24);
            m_oBtnExportImages.TabIndex = 4;
            m_oBtnExportImages.Text = "Exportieren";
            m_oBtnExportImages.Click += new EventHandler(m_oBtnExportImages_Click);
            //
            // m_oBtnExportImages_Current
            //
            m_oBtnExportImages_Current.Location = new Point(16, 40);
            m_oBtnExportImages_Current.Name = "m_oBtnExportImages_Current";
            m_oBtnExportImages_Current.Size = new Size(456, 16);
            m_oBtnExportImages_Current.TabIndex = 5;
            m_oBtnExportImages_Current.Text = "Nur Bilder an aktueller Position exportieren";
            m_oBtnExportImages_Current.CheckedChanged += new EventHandler(m_oBtnExportImages_Current_CheckedChanged);
            //
            // m_oBtnExportImages_Path_Browse
            //
            m_oBtnExportImages_Path_Browse.ImeMode = ImeMode.NoControl;
            m_oBtnExportImages_Path_Browse.Location = new Point(464, 72);
            m_oBtnExportImages_Path_Browse.Name = "m_oBtnExportImages_Path_Browse";
            m_oBtnExportImages_Path_Browse.Size = new Size(112, 24);
            m_oBtnExportImages_Path_Browse.TabIndex = 4;
            m_oBtnExportImages_Path_Browse.Text = "Ändern";
            m_oBtnExportImages_Path_Browse.Click += new EventHandler(m_oBtnExportImages_Path_Browse_Click);
            //
            // m_oTbExportImages_Name
            //
            m_oTbExportImages_Name.Location = new Point(120, 112);
            m_oTbExportImages_Name.Name = "m_oTbExportImages_Name";
            m_oTbExportImages_Name.Size = new Size(328, 20);
            m_oTbExportImages_Name.TabIndex = 7;
            m_oTbExportImages_Name.Text = "textBox1";
            m_oTbExportImages_Name.TextChanged += new EventHandler(m_oTbExportImages_Name_TextChanged);
            //
            // m_oLblExportImages_Name_Title
            //
            m_oLblExportImages_Name_Title.Location = new Point(16, 112);
            m_oLblExportImages_Name_Title.Name = "m_oLblExportImages_Name_Title";
            m_oLblExportImages_Name_Title.Size = new Size(104, 20);
            m_oLblExportImages_Name_Title.TabIndex = 6;
            m_oLblExportImages_Name_Title.Text = "Name:";
            m_oLblExportImages_Name_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oLblExportImages_Format_Title
            //
            m_oLblExportImages_Format_Title.Location = new Point(16, 184);
            m_oLblExportImages_Format_Title.Name = "m_oLblExportImages_Format_Title";
            m_oLblExportImages_Format_Title.Size = new Size(104, 21);
            m_oLblExportImages_Format_Title.TabIndex = 6;
            m_oLblExportImages_Format_Title.Text = "Dateiformat:";
            m_oLblExportImages_Format_Title.TextAlign = ContentAlignment.MiddleLeft;
            //
            // m_oPnlExportProperties
            //
            m_oPnlExportProperties.Controls.Add(m_oLstVExportInfo);
            m_oPnlExportProperties.Controls.Add(m_oLblExportInfo);
            m_oPnlExportProperties.Dock = DockStyle.Top;
            m_oPnlExportProperties.Location = new Point(0, 72);
            m_oPnlExportProperties.Name = "m_oPnlExportProperties";
            m_oPnlExportProperties.Size = new Size(592, 104);
            m_oPnlExportProperties.TabIndex = 6;
            //
            // m_oLstVExportInfo
            //
            m_oLstVExportInfo.AutoArrange = false;
            m_oLstVExportInfo.Columns.AddRange(new ColumnHeader[] {
                m_oColItemText,
                m_oColItemValue});
            m_oLstVExportInfo.Dock = DockStyle.Fill;
            m_oLstVExportInfo.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            m_oLstVExportInfo.Location = new Point(0, 24);
            m_oLstVExportInfo.MultiSelect = false;
            m_oLstVExportInfo.Name = "m_oLstVExportInfo";
            m_oLstVExportInfo.Size = new Size(592, 80);
            m_oLstVExportInfo.TabIndex = 1;
            m_oLstVExportInfo.View = View.Details;
            //
            // m_oColItemText
            //
            m_oColItemText.Text = "Info";
            m_oColItemText.Width = 100;
            //
            // m_oColItemValue
            //
            m_oColItemValue.Text = "Wert";
            m_oColItemValue.Width = 300;
            //
            // m_oLblExportInfo
            //
            m_oLblExportInfo.Dock = DockStyle.Top;
            m_oLblExportInfo.Location = new Point(0, 0);
            m_oLblExportInfo.Name = "m_oLblExportInfo";
            m_oLblExportInfo.Size = new Size(592, 24);
            m_oLblExportInfo.TabIndex = 0;
            m_oLblExportInfo.Text = "Export Informationen";
            m_oLblExportInfo.TextAlign = ContentAlignment.MiddleLeft;
            //
            // ExportProperties_Dlg
            //
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(592, 701);
            Controls.Add(m_oBtnOKClose);
            Controls.Add(m_oTabCtrlExportTypes);
            Controls.Add(m_oPnlExportProperties);
            Controls.Add(m_oTbInfo);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportProperties_Dlg";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Exportieren";
            Load += new EventHandler(ExportProperties_Dlg_Load);
            Closed += new EventHandler(ExportProperties_Dlg_Closed);
            m_oTabCtrlExportTypes.ResumeLayout(false);
            m_oTabPageVideo.ResumeLayout(false);
            ((ISupportInitialize)m_oTrBExportVideo_CodecQuality).EndInit();
            m_oTabPageImages.ResumeLayout(false);
            m_oPnlExportProperties.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Sets every visible text by passing a fixed key together with the German designer text to
        /// the plug-in's Translate. The keys are string literals and do not depend on the field
        /// names.
        /// </summary>
        protected void Translate()
        {
            // The constructor rejects a null module before calling this method, so the test holds
            // for that call.
            if (m_oPlugInModule != null)
            {
                Text = m_oPlugInModule.Translate("ExportProperties_Dlg.Title", "Exportieren");
                m_oBtnOKClose.Text = m_oPlugInModule.Translate("DialogTitle.Close", "Schliessen");
                m_oTbInfo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oTbInfo", "Beim Exportieren können Sie die ausgewählte Aufnahme je nach Auswahl als Video oder als Einzelbilder exportieren. Dabei werden die im Player verwendeten Eingestellungen, wie z.B. Start- und Endzeit, Geschwindigkeit, ausgewähltes Gerät etc. verwendet.");
                m_oLblExportInfo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportInfo", "Export Informationen");
                m_oColItemText.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oColItemText", "Info");
                m_oColItemValue.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oColItemValue", "Wert");

                m_oTabPageImages.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oTabPageImages", "Export als Bilder");
                m_oBtnExportImages_All.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportImages_All", "Alle Bilder zwischen aktueller Start- und Stop-Marke exportieren");
                m_oBtnExportImages_Current.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportImages_Current", "Nur Bilder an aktueller Position exportieren");
                m_oLblExportImages_Path_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportImages_Path_Title", "Verzeichnis:");
                m_oBtnExportImages_Path_Browse.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportImages_Path_Browse", "Ändern");
                m_oLblExportImages_Name_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportImages_Name_Title", "Name:");
                m_oLblExportImages_Name_Title2.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportImages_Name_Title2", "Auto-Text: %R = Aufnahmename %I = Exportzähler,  %N = Gerätename,  %D = Bilddatum,  %T = Bildzeit,  %C = Bildnummer");
                m_oLblExportImages_Format_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportImages_Format_Title", "Dateiformat:");
                m_oBtnExportImages.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportImages", "Exportieren");

                m_oTabPageVideo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oTabPageVideo", "Export als Video");
                m_oLblExportVideo_Path_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Path_Title", "Verzeichnis:");
                m_oBtnExportVideo_Path_Browse.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportVideo_Path_Browse", "Ändern");
                m_oLblExportVideo_Name_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Name_Title", "Name:");
                m_oLblExportVideo_Name_Title2.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Name_Title2", "Auto-Text: %R = Aufnahmename %D = Aufnahmedatum,  %T = Aufnahmezeit");
                m_oLblExportVideo_Format_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Format_Title", "Video-Codec:");
                m_oBtnExportVideo_FormatInfo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportVideo_FormatInfo", "Info");
                m_oLblExportVideo_CodecQuality_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_CodecQuality_Title", "Qualität:");
                m_oBtnExportVideo_CodecSettings.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportVideo_CodecSettings", "Einstellungen");
                m_oLblExportVideo_ImageSize_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_ImageSize_Title", "Bildgröße:");
                m_oLblExportStyle_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportStyle_Title", "Datenanzeige in Video:");
                m_oChBExportStyle_VideoTime.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChBExportStyle_VideoTime", "Titelzeile mit Aufnahmename, Zeit und Geschwindigkeit");
                m_oChBExportStyle_DeviceName.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChBExportStyle_DeviceName", "Name pro Gerät");
                m_oChBExportStyle_DeviceTime.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChBExportStyle_DeviceTime", "Status der Bilder pro Gerät");
                m_oChBExportStyle_DeviceIOData.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChBExportStyle_DeviceIOData", "Variablen der Bilder pro Gerät");
                m_oChBExportStyle_DeviceParameters.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChBExportStyle_DeviceParameters", "Aufnahmeparameter des Geräts");
                // The German text passed here differs from the designer text of the same label, so
                // the speed label reads differently once Translate has run.
                m_oLblExportVideo_Speed_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Speed_Title", "Geschw. Faktor:");
                m_oChbExportVideo_Speed_FromPlayer.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChbExportVideo_Speed_FromPlayer", "von Player übernehmen");
                m_oTbExportVideo_Speed_Unit.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oTbExportVideo_Speed_Unit", "sec Echtzeit entsprechen 1sec Video");
                m_oChbExportVideo_Backwards.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChbExportVideo_Backwards", "Wiedergabe rückwärts");
                m_oBtnExportVideo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportVideo", "Exportieren");
            }
        }

        /// <summary>
        /// Protected accessor that the export methods use for translated texts.
        /// </summary>
        protected PlugInModule_SBOX_M PlugInModule
        {
            get { return m_oPlugInModule; }
        }

        /// <summary>
        /// Read-only, because the sequence is fixed at construction. Export_Video and both workers
        /// test it for null before using it.
        /// </summary>
        public MultiSequenz MultiSequenz
        {
            get { return m_oMultiSequenz; }
        }

        /// <summary>
        /// Writes the current settings back to the preferences when the dialog closes.
        /// </summary>
        private void ExportProperties_Dlg_Closed(object sender, EventArgs e)
        {
            // Closed fires on every close, whatever the DialogResult, so edits are stored even
            // when no export was started.
            m_oPlugInModule.Preferences.ExportImagesPath = m_strExportImagesPath;
            m_oPlugInModule.Preferences.ExportImagesName = m_strExportImagesName;
            m_oPlugInModule.Preferences.ExportImagesAll = m_bExportImagesAll;
            m_oPlugInModule.Preferences.ExportImages_Format = m_iExportImages_Format;

            // The video path and name are stored exactly as shown, placeholders included. The
            // expanded file name is never stored.
            m_oPlugInModule.Preferences.ExportVideoPath = m_strExportVideoPath;
            m_oPlugInModule.Preferences.ExportVideoName = m_strExportVideoName;
            m_oPlugInModule.Preferences.ExportVideo_Format = m_iExportVideo_Format;
            // Load always runs before closing, so the value stored here is the one
            // UpdateExportVideoControls clamped into 0..10000.
            m_oPlugInModule.Preferences.ExportVideo_Quality = m_iExportVideo_Quality;
            m_oPlugInModule.Preferences.ExportVideo_ImageSize = m_iExportVideo_ImageSize;
            // When the option was not offered, the stored "use player speed" choice is left as it
            // was.
            if (ShowExportVideo_Speed_FromPlayer)
                m_oPlugInModule.Preferences.UseExportVideo_Speed_FromPlayer = m_bUseExportVideo_Speed_FromPlayer;
            // While the player speed is used, UpdateExportVideoControls has already copied its
            // magnitude and direction into these fields, so those get stored.
            m_oPlugInModule.Preferences.ExportVideo_Speed = m_dExportVideo_Speed;
            m_oPlugInModule.Preferences.ExportVideo_Speed_Backwards = m_bExportVideo_Speed_Backwards;
            // Both style fields are stored whole, including bits the check boxes do not show.
            m_oPlugInModule.Preferences.ExportVideoTitle_Style = m_iExportVideoTitle_Style;
            m_oPlugInModule.Preferences.ExportVideoData_Style = m_iExportVideoData_Style;
        }

        /// <summary>
        /// Fills the info list and combos, then syncs the controls from the fields.
        /// </summary>
        private void ExportProperties_Dlg_Load(object sender, EventArgs e)
        {
            // The cursor is saved and restored around filling the info list and the combos.
            Cursor oOldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // Cleared first, so the list holds exactly one set of rows for the current sequence.
            m_oLstVExportInfo.Items.Clear();
            // Without a sequence the info list stays empty, and the combos are still filled below.
            if (MultiSequenz != null)
            {
                AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColRecordName", "Name"), MultiSequenz.MultiSequenzName);
                AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColRemarks", "Bemerkungen"), MultiSequenz.MultiSequenzRemark);
                // Start, stop and current time always use Abs_WithDate here, whatever
                // DisplayType_Time is set to.
                AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColStart", "Start"), FormatDateTime(m_oTime_ExportBeginn, Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate));
                AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColStop", "Stop"), FormatDateTime(m_oTime_ExportEnd, Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate));
                AddExportInfoItem(PlugInModule.Translate("ExportProperties_Dlg.ExportInfo_CurrentFrame", "Aktuelles Bild"), FormatDateTime(m_oTime_ExportCurrent, Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate));
            }

            // Null entries are skipped. Combo and list indices match only while the codec list has
            // no null entries.
            m_oCmbBExportVideo_Format.Items.Clear();
            // foreach casts each element to CodecProperties. A non-null element of another type
            // would throw an InvalidCastException here.
            foreach (AviFile.Avi.CodecProperties oCodecProperties in m_oaCodecProperties)
            {
                if (oCodecProperties != null)
                    m_oCmbBExportVideo_Format.Items.Add(oCodecProperties);
            }

            // The order of these entries is the index switched on in Export_Worker_AVI.
            m_oCmbBExportVideo_ImageSize.Items.Clear();
            // Only index 0 is translated. The fixed sizes are plain text, and their order must
            // match the worker's switch.
            m_oCmbBExportVideo_ImageSize.Items.Add(PlugInModule.Translate("ExportProperties_Dlg.VideoSize_FromExport", "Größe aus Exportdaten"));
            m_oCmbBExportVideo_ImageSize.Items.Add("320x240");
            m_oCmbBExportVideo_ImageSize.Items.Add("640x480");
            m_oCmbBExportVideo_ImageSize.Items.Add("800x600");
            m_oCmbBExportVideo_ImageSize.Items.Add("1024x768");
            m_oCmbBExportVideo_ImageSize.Items.Add("1280x960");
            // This runs after both video combos are filled, because it selects items by index and
            // checks the indices against the item count.
            UpdateExportVideoControls();

            // The order must match the format switch in Export_Worker_Images.
            m_oCmbBExportImages_Format.Items.Add(".jpg");
            m_oCmbBExportImages_Format.Items.Add(".bmp");
            m_oCmbBExportImages_Format.Items.Add(".gif");
            m_oCmbBExportImages_Format.Items.Add(".png");
            m_oCmbBExportImages_Format.Items.Add(".tif");
            // Called after the format combo is filled, because it sets SelectedIndex from
            // m_iExportImages_Format.
            UpdateExportImagesControls();

            // Restores the cursor saved at the start of Load.
            Cursor.Current = oOldCursor;
        }

        /// <summary>
        /// Builds one two-column row, with the name in the first column and the value as its single
        /// sub-item.
        /// </summary>
        private void AddExportInfoItem(string strItemName, string strItemValue)
        {
            ListViewItem oItem = new ListViewItem(strItemName);
            oItem.SubItems.Add(strItemValue);
            m_oLstVExportInfo.Items.Add(oItem);
        }

        /// <summary>
        /// Can be changed after construction. Only Export_Video reads it, and only when the AVI
        /// file already exists.
        /// </summary>
        public bool SilentMode
        {
            get { return m_bSilentMode; }
            set { m_bSilentMode = value; }
        }

        /// <summary>
        /// Can be set after construction to override the player's selected device. Both workers
        /// read it at export time, and -1 exports all devices.
        /// </summary>
        public int DisplayType_Device
        {
            get { return m_iDisplayType_Device; }
            set { m_iDisplayType_Device = value; }
        }

        /// <summary>
        /// Export_Worker_AVI reads it when it runs, so changes after Load still affect the video's
        /// time format. The info list in Load does not use it.
        /// </summary>
        public Time_RangePosition_Ctrl.eDisplayType_Time DisplayType_Time
        {
            get { return m_eDisplayType_Time; }
            set { m_eDisplayType_Time = value; }
        }

        /// <summary>
        /// When ExportImagesAll is false, Export_Worker_Images looks up the images at this time for
        /// every selected device.
        /// </summary>
        public DateTime Time_ExportCurrent
        {
            get { return m_oTime_ExportCurrent; }
            set { m_oTime_ExportCurrent = value; }
        }

        /// <summary>
        /// If begin lies after end, the video loops never run and the AVI worker returns 5. The
        /// image range test then matches no image, and that worker returns 0 with no files written.
        /// </summary>
        public DateTime Time_ExportBeginn
        {
            get { return m_oTime_ExportBeginn; }
            set { m_oTime_ExportBeginn = value; }
        }

        public DateTime Time_ExportEnd
        {
            get { return m_oTime_ExportEnd; }
            set { m_oTime_ExportEnd = value; }
        }

        public DateTime Time_Marker
        {
            get { return m_oTime_Marker; }
            set { m_oTime_Marker = value; }
        }

        /// <summary>
        /// Changing this after construction does not reload the stored "use player speed" choice,
        /// which the constructor has already decided.
        /// </summary>
        public bool ShowExportVideo_Speed_FromPlayer
        {
            get { return m_bShowExportVideo_Speed_FromPlayer; }
            set { m_bShowExportVideo_Speed_FromPlayer = value; }
        }

        public bool UseExportVideo_Speed_FromPlayer
        {
            get { return m_bUseExportVideo_Speed_FromPlayer; }
            set { m_bUseExportVideo_Speed_FromPlayer = value; }
        }

        /// <summary>
        /// Signed value. While the player speed is used, UpdateExportVideoControls splits it into
        /// magnitude and direction.
        /// </summary>
        public double ExportVideo_Speed_FromPlayer
        {
            get { return m_dExportVideo_Speed_FromPlayer; }
            set { m_dExportVideo_Speed_FromPlayer = value; }
        }

        /// <summary>
        /// The AVI worker divides the frame rate by this value and takes the absolute value. A
        /// negative speed set here therefore runs forward unless ExportVideo_Speed_Backwards is
        /// set.
        /// </summary>
        public double ExportVideo_Speed
        {
            get { return m_dExportVideo_Speed; }
            set { m_dExportVideo_Speed = value; }
        }

        public bool ExportVideo_Speed_Backwards
        {
            get { return m_bExportVideo_Speed_Backwards; }
            set { m_bExportVideo_Speed_Backwards = value; }
        }

        /// <summary>
        /// Frames per second of the AVI stream, and the numerator of the recording-rate
        /// calculation. A value of 0 makes the frame step zero, so each worker pass handles one
        /// time position.
        /// </summary>
        public uint ExportAVIFrameRate
        {
            get { return m_uiExportAVIFrameRate; }
            set { m_uiExportAVIFrameRate = value; }
        }

        /// <summary>
        /// A pattern with the placeholders %R, %D and %T. Export_Video expands them and replaces
        /// path characters before adding .avi.
        /// </summary>
        public string ExportVideoName
        {
            get { return m_strExportVideoName; }
            set { m_strExportVideoName = value; }
        }

        /// <summary>
        /// Opens a folder chooser set to the current video path. A cancelled dialog keeps the old
        /// path.
        /// </summary>
        private void m_oBtnExportVideo_Path_Browse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog oFolderDialog = new FolderBrowserDialog();
            oFolderDialog.Description = "Select the directory that you want to use as the default.";
            oFolderDialog.SelectedPath = m_strExportVideoPath;
            oFolderDialog.ShowNewFolderButton = true;
            if (oFolderDialog.ShowDialog() == DialogResult.OK)
                m_strExportVideoPath = oFolderDialog.SelectedPath;
            // Refreshes the disabled path box, the only control that shows the chosen folder.
            UpdateExportVideoControls();
        }

        private void m_oTbExportVideo_Name_TextChanged(object sender, EventArgs e)
        {
            // Also fires when UpdateExportVideoControls writes the field back into the box, and
            // then copies the same text again.
            m_strExportVideoName = m_oTbExportVideo_Name.Text;
        }

        /// <summary>
        /// The masks clear a single bit, and also bit 31, so only bits 0..30 are kept. Checking
        /// sets bit 0.
        /// </summary>
        private void m_oChBExportStyle_VideoTime_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oChBExportStyle_VideoTime.Checked)
                m_iExportVideoTitle_Style |= 1;
            else
                m_iExportVideoTitle_Style &= 0x7FFFFFFE;
            UpdateExportVideoControls();
        }

        /// <summary>
        /// The data overlay bits are 1 name, 2 status, 4 IO variables and 8 parameters, matching
        /// the line counting in Export_Worker_AVI.
        /// </summary>
        private void m_oChBExportStyle_DeviceName_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oChBExportStyle_DeviceName.Checked)
                m_iExportVideoData_Style |= 1;
            else
                m_iExportVideoData_Style &= 0x7FFFFFFE;
            UpdateExportVideoControls();
        }

        private void m_oChBExportStyle_DeviceTime_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oChBExportStyle_DeviceTime.Checked)
                m_iExportVideoData_Style |= 2;
            else
                m_iExportVideoData_Style &= 0x7FFFFFFD;
            UpdateExportVideoControls();
        }

        private void m_oChBExportStyle_DeviceIOData_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oChBExportStyle_DeviceIOData.Checked)
                m_iExportVideoData_Style |= 4;
            else
                m_iExportVideoData_Style &= 0x7FFFFFFB;
            UpdateExportVideoControls();
        }

        private void m_oChBExportStyle_DeviceParameters_CheckedChanged(object sender, EventArgs e)
        {
            if (m_oChBExportStyle_DeviceParameters.Checked)
                m_iExportVideoData_Style |= 8;
            else
                m_iExportVideoData_Style &= 0x7FFFFFF7;
            UpdateExportVideoControls();
        }

        /// <summary>
        /// The combo index is used directly as the codec list index.
        /// </summary>
        private void m_oCmbBExportVideo_Format_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 is stored too. The UpdateExportVideoControls call that follows
            // turns it into 0 and reselects the uncompressed entry, which fires this handler once
            // more.
            m_iExportVideo_Format = m_oCmbBExportVideo_Format.SelectedIndex;
            UpdateExportVideoControls();
        }

        private void m_oCmbBExportVideo_ImageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 matches no case in the worker's size switch. The output then keeps
            // the frame size but still goes through the scaling path, with a scale of 1.
            m_iExportVideo_ImageSize = m_oCmbBExportVideo_ImageSize.SelectedIndex;
            UpdateExportVideoControls();
        }

        private void m_oBtnExportVideo_FormatInfo_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The settings dialog opens only for a valid index whose codec reports InfoSupport.
        /// </summary>
        private void m_oBtnExportVideo_CodecSettings_Click(object sender, EventArgs e)
        {
            // Uses the same bounds test as the worker, so the list index is valid before the entry
            // is read.
            if (m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oaCodecProperties.Count)
            {
                // The as-cast yields null for a null or foreign entry, and the dialog is then
                // skipped.
                AviFile.Avi.CodecProperties oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as AviFile.Avi.CodecProperties;
                if (oCodecProperties != null && oCodecProperties.InfoSupport)
                {
                    uint uiConfigResult = 0u;
                    // Handle is this form's window handle and is passed to the codec configuration
                    // call. The returned code is not evaluated.
                    AviFile.Avi.ShowCodecConfigDlg(oCodecProperties.CodecInfo, Handle, out uiConfigResult);
                }
            }
        }

        private void m_oTrBExportVideo_CodecQuality_Scroll(object sender, EventArgs e)
        {
            // Scroll fires on user moves of the bar. UpdateExportVideoControls then refreshes the
            // value label beside it.
            m_iExportVideo_Quality = m_oTrBExportVideo_CodecQuality.Value;
            UpdateExportVideoControls();
        }

        /// <summary>
        /// The check box only changes the choice when the option is offered.
        /// </summary>
        private void m_oChbExportVideo_Speed_FromPlayer_CheckedChanged(object sender, EventArgs e)
        {
            // While the option is not offered, the box is disabled and a change of Checked from
            // code is ignored here.
            if (ShowExportVideo_Speed_FromPlayer)
                m_bUseExportVideo_Speed_FromPlayer = m_oChbExportVideo_Speed_FromPlayer.Checked;
            // The refresh enables or disables the speed box and the backwards box to match the new
            // choice.
            UpdateExportVideoControls();
        }

        private void m_oTbExportVideo_Speed_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Text that does not parse as a number shows an error, restores the last accepted speed,
        /// and keeps the focus on the box.
        /// </summary>
        private void m_oTbExportVideo_Speed_Validating(object sender, CancelEventArgs e)
        {
            // No check is made while the player speed is used, because the box is then disabled
            // and its text comes from the player.
            if (!m_bUseExportVideo_Speed_FromPlayer)
            {
                // The last accepted speed is captured first, because the box text may already
                // differ from it.
                double dOldSpeed = m_dExportVideo_Speed;
                bool bValid = true;
                e.Cancel = false;
                try
                {
                    Convert.ToDouble(m_oTbExportVideo_Speed.Text);
                }
                catch
                {
                    bValid = false;
                }
                if (!bValid)
                {
                    MessageBox.Show(PlugInModule.Translate("DialogTitle.ParaErr", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Writing the old value back also raises TextChanged, whose handler does
                    // nothing.
                    m_oTbExportVideo_Speed.Text = dOldSpeed.ToString();
                    // Cancelling keeps the focus in the box and suppresses the Validated event
                    // that would store the value.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Empty text leaves the speed unchanged. A negative number is stored as its magnitude, so
        /// direction is only set with the backwards box.
        /// </summary>
        private void m_oTbExportVideo_Speed_Validated(object sender, EventArgs e)
        {
            // Skipped while the player speed is used, because the field is then owned by
            // UpdateExportVideoControls.
            if (!m_bUseExportVideo_Speed_FromPlayer)
            {
                try
                {
                    if (m_oTbExportVideo_Speed.Text.Length > 0)
                    {
                        // Validated follows only a Validating that was not cancelled, so text that
                        // parsed there parses again here.
                        m_dExportVideo_Speed = Convert.ToDouble(m_oTbExportVideo_Speed.Text);
                        // For example, "-3" is stored as 3, and the backwards box keeps its state.
                        if (m_dExportVideo_Speed < 0d)
                            m_dExportVideo_Speed = Math.Abs(m_dExportVideo_Speed);
                        // The refresh writes the stored magnitude back, so the box then shows "3"
                        // instead of "-3".
                        UpdateExportVideoControls();
                    }
                }
                catch
                {
                }
            }
        }

        private void m_oChbExportVideo_Backwards_CheckedChanged(object sender, EventArgs e)
        {
            // While the player speed is used this box is disabled, and UpdateExportVideoControls
            // overwrites the flag with the sign of the player speed.
            m_bExportVideo_Speed_Backwards = m_oChbExportVideo_Backwards.Checked;
            UpdateExportVideoControls();
        }

        /// <summary>
        /// Pushes the fields into the controls and clamps invalid stored values. Setting Checked or
        /// SelectedIndex fires handlers that call this again with the same values, so the nested
        /// call changes nothing.
        /// </summary>
        private void UpdateExportVideoControls()
        {
            // The export buttons of both tabs depend only on whether a sequence exists, not on
            // paths or names.
            if (MultiSequenz == null)
            {
                m_oBtnExportVideo.Enabled = false;
                m_oBtnExportImages.Enabled = false;
            }
            else
            {
                m_oBtnExportVideo.Enabled = true;
                m_oBtnExportImages.Enabled = true;
            }

            // Only bit 0 of the title style is shown. The handlers change only that bit, so higher
            // bits stay as loaded and are stored unchanged.
            m_oChBExportStyle_VideoTime.Checked = (m_iExportVideoTitle_Style & 1) == 1;
            // Each data check box reflects one of bits 0..3, and the other bits are kept as they
            // were loaded.
            m_oChBExportStyle_DeviceName.Checked = (m_iExportVideoData_Style & 1) == 1;
            m_oChBExportStyle_DeviceTime.Checked = (m_iExportVideoData_Style & 2) == 2;
            m_oChBExportStyle_DeviceIOData.Checked = (m_iExportVideoData_Style & 4) == 4;
            m_oChBExportStyle_DeviceParameters.Checked = (m_iExportVideoData_Style & 8) == 8;

            // The disabled box is the only display of the video path.
            m_oLblExportVideo_Path.Text = m_strExportVideoPath;
            // Setting Text raises the name box's TextChanged, which copies the same string back
            // into the field.
            m_oTbExportVideo_Name.Text = m_strExportVideoName;

            // An out-of-range format, such as a stored index larger than the current codec list,
            // falls back to uncompressed.
            if (m_iExportVideo_Format < 0 || m_iExportVideo_Format >= m_oaCodecProperties.Count)
                m_iExportVideo_Format = 0;
            // SelectedIndex is set only if the combo holds that many entries. Otherwise the combo
            // keeps its current selection.
            if (m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oCmbBExportVideo_Format.Items.Count)
                m_oCmbBExportVideo_Format.SelectedIndex = m_iExportVideo_Format;
            // An out-of-range stored index, for example 7, is left unchanged and shown as no
            // selection. The worker's switch then matches no case, and the video keeps the frame
            // size at a scale of 1.
            if (m_iExportVideo_ImageSize >= 0 && m_iExportVideo_ImageSize < m_oCmbBExportVideo_ImageSize.Items.Count)
                m_oCmbBExportVideo_ImageSize.SelectedIndex = m_iExportVideo_ImageSize;
            // A quality outside the track bar range becomes the maximum of 10000, because
            // assigning it to Value below would otherwise be rejected.
            if (m_iExportVideo_Quality < m_oTrBExportVideo_CodecQuality.Minimum || m_iExportVideo_Quality > m_oTrBExportVideo_CodecQuality.Maximum)
                m_iExportVideo_Quality = m_oTrBExportVideo_CodecQuality.Maximum;

            // The branch decides which speed source is active and which speed controls can be
            // edited.
            if (ShowExportVideo_Speed_FromPlayer)
            {
                m_oChbExportVideo_Speed_FromPlayer.Enabled = true;
                // Setting Checked here fires the check box handler, which stores the same value
                // and calls this method again.
                m_oChbExportVideo_Speed_FromPlayer.Checked = m_bUseExportVideo_Speed_FromPlayer;
                if (m_bUseExportVideo_Speed_FromPlayer)
                {
                    // The speed box and the backwards box are locked, because the player supplies
                    // both values.
                    m_oTbExportVideo_Speed.Enabled = false;
                    m_oChbExportVideo_Backwards.Enabled = false;
                    // The player speed is signed: a negative value means backwards. For example,
                    // -2.5 becomes backwards at speed 2.5.
                    m_bExportVideo_Speed_Backwards = ExportVideo_Speed_FromPlayer < 0d;
                    m_dExportVideo_Speed = Math.Abs(ExportVideo_Speed_FromPlayer);
                }
                else
                {
                    // With the typed speed, the speed box and the direction box can both be
                    // edited.
                    m_oTbExportVideo_Speed.Enabled = true;
                    m_oChbExportVideo_Backwards.Enabled = true;
                }
            }
            else
            {
                // Without the option, the typed speed and the backwards box are always used.
                m_oChbExportVideo_Speed_FromPlayer.Enabled = false;
                m_oTbExportVideo_Speed.Enabled = true;
                m_oChbExportVideo_Backwards.Enabled = true;
            }
            // Written on every path, so the box shows the player's magnitude when that is used,
            // for example 2.5 for a player speed of -2.5.
            m_oTbExportVideo_Speed.Text = m_dExportVideo_Speed.ToString();
            // Setting Checked fires the backwards handler, which stores the same flag.
            m_oChbExportVideo_Backwards.Checked = m_bExportVideo_Speed_Backwards;

            m_oTrBExportVideo_CodecQuality.Value = m_iExportVideo_Quality;

            // The entry is looked up again after the clamp above, so the index used here is the
            // corrected one.
            AviFile.Avi.CodecProperties oCodecProperties = null;
            if (m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oaCodecProperties.Count)
                oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as AviFile.Avi.CodecProperties;

            // Both buttons are hidden whatever codec is chosen. Only the quality controls depend
            // on QualitySupport.
            m_oBtnExportVideo_FormatInfo.Visible = false;
            m_oBtnExportVideo_CodecSettings.Visible = false;
            if (oCodecProperties != null && oCodecProperties.QualitySupport)
            {
                // The label shows the raw value 0..10000, not a percentage.
                m_oLblExportVideo_CodecQuality_Value.Text = m_iExportVideo_Quality.ToString();
                m_oLblExportVideo_CodecQuality_Value.Visible = true;
                m_oTrBExportVideo_CodecQuality.Visible = true;
                m_oLblExportVideo_CodecQuality_Title.Visible = true;
            }
            else
            {
                m_oLblExportVideo_CodecQuality_Value.Visible = false;
                m_oTrBExportVideo_CodecQuality.Visible = false;
                m_oLblExportVideo_CodecQuality_Title.Visible = false;
            }
        }

        /// <summary>
        /// The return code is not used here, because Export_Video shows its own messages.
        /// </summary>
        private void m_oBtnExportVideo_Click(object sender, EventArgs e)
        {
            Export_Video();
        }

        /// <summary>
        /// Export_Video returns 3 at once without a sequence. Otherwise it returns the worker's
        /// code, or 1 or 6 from the overwrite step.
        /// </summary>
        public int Export_Video()
        {
            // Result codes: 0 success, 1 aborted or overwrite declined, 2 file or write error, 3
            // no sequence data, 4 and 8 have their own messages below, 5 empty frame, 6 general
            // failure.
            int iResult = 6;
            // Tested before any file name is built, so no file is touched without a sequence.
            if (MultiSequenz == null)
                return 3;

            // The test holds for every index of 0 or more. A negative index skips the export and
            // returns the initial 6 without a message.
            if (m_iExportVideo_Format == 0 || m_iExportVideo_Format >= 1)
            {
                // Works on a copy of the pattern, so the stored name keeps its placeholders for
                // the next export.
                string strFileName = m_strExportVideoName;
                // %R is always replaced. %D and %T come from the earliest recorded time, not from
                // the export begin.
                strFileName = strFileName.Replace("%R", MultiSequenz.MultiSequenzName);
                // Each replacement calls GetRecordData_MinTime, and only when its placeholder
                // occurs.
                if (strFileName.IndexOf("%D") >= 0)
                    strFileName = strFileName.Replace("%D", MultiSequenz.GetRecordData_MinTime().ToShortDateString());
                // TimeOfDay.ToString gives hh:mm:ss, followed by a seven-digit fraction when there
                // are sub-second ticks.
                if (strFileName.IndexOf("%T") >= 0)
                    strFileName = strFileName.Replace("%T", MultiSequenz.GetRecordData_MinTime().TimeOfDay.ToString());
                // Time text such as "12:30:05.2500000" contains ':', and the replacements below
                // also turn separators and wildcards into '_'. A name then becomes
                // "12_30_05.2500000" instead of creating subfolders.
                for (int iChar = 0; iChar < Path.InvalidPathChars.Length; iChar++)
                    strFileName = strFileName.Replace(Path.InvalidPathChars[iChar], '_');
                // Runs after the InvalidPathChars loop, so characters that list does not contain
                // are still replaced.
                strFileName = strFileName.Replace(':', '_');
                strFileName = strFileName.Replace('\\', '_');
                strFileName = strFileName.Replace('/', '_');
                strFileName = strFileName.Replace('*', '_');
                strFileName = strFileName.Replace('?', '_');

                // For example, path "C:\Export" and pattern "Run_%R" for record "A" give
                // "C:\Export\Run_A.avi".
                m_strExportVideoFileName_Temp = m_strExportVideoPath + "\\" + strFileName + ".avi";
                // A path that already ends in a backslash would yield a doubled separator. For
                // example, "C:\Export\" + "\" + "rec.avi" collapses to "C:\Export\rec.avi". The first
                // character is kept apart, so a network path keeps its leading pair.
                m_strExportVideoFileName_Temp = m_strExportVideoFileName_Temp.Substring(0, 1) + m_strExportVideoFileName_Temp.Substring(1).Replace("\\\\", "\\");

                // The FileInfo is kept for the error cases 4 and 8, which delete the partly
                // written file through it.
                FileInfo oFileInfo = new FileInfo(m_strExportVideoFileName_Temp);
                // Only an existing file is deleted, and a new name goes straight to the worker.
                if (oFileInfo.Exists)
                {
                    // In silent mode an existing file is overwritten without asking. The error
                    // message boxes below are still shown.
                    if (!SilentMode && DialogResult.OK != MessageBox.Show(PlugInModule.Translate("ExportProperties_Dlg.OverwriteExisting", "Die Datei existiert bereits.\r\nSoll die Datei überschrieben werden ?"), PlugInModule.Translate("ExportProperties_Dlg.Title", "Exportieren"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
                        return 1;
                    try
                    {
                        // The existing file is deleted before the AVI is created. If it is locked,
                        // the export stops here with 6.
                        oFileInfo.Delete();
                    }
                    catch
                    {
                        // The message has no title or icon, unlike the error box further down.
                        MessageBox.Show(PlugInModule.Translate("ExportProperties_Dlg.OverwriteExistingFailed", "Die Datei kann nicht gelöscht werden.\r\nEventuell greifen noch andere Programme auf die Datei zu."));
                        return 6;
                    }
                }

                // A new progress window is created for each export and runs Export_Worker_AVI with
                // this dialog's current fields.
                ProgressWindow oProgressWindow = new ProgressWindow(m_oPlugInModule, m_oPlugInModule);
                // The window title is the translated text for the Play_ManagerCtrl.DlgTitle1 key.
                oProgressWindow.Text = PlugInModule.Translate("Play_ManagerCtrl.DlgTitle1", "Export");
                oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(Export_Worker_AVI), ThreadPriority.Normal, "Export_Worker_AVI");
                // The worker writes ProcessResult before each of its returns, so this reads the
                // code of the finished run.
                iResult = (int)oProgressWindow.ProcessResult;
                // Result 1 means the user aborted and shows no message. Only the error codes
                // produce a message box.
                if (iResult > 1)
                {
                    // The message starts with a generic error line. Codes without a case below,
                    // such as 3, 5 and 6, show only that line.
                    string strMessage = PlugInModule.Translate("Play_ManagerCtrl.ExportError", "Beim Exportieren trat ein Fehler auf") + ":\r\n";
                    // Only the codes 2, 4 and 8 append a specific explanation.
                    switch (iResult)
                    {
                        case 2:
                            strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_File", "Die Datei kann nicht erstellt werden. Eventuell wird sie bereits von einem anderen Prozess bearbeitet");
                            break;
                        // Codes 4 and 8 also remove the partly written file, and a failing delete
                        // is ignored.
                        case 4:
                            strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Shift", "Die Abspielgeschwindigkeit ist 0.");
                            try
                            {
                                oFileInfo.Delete();
                            }
                            catch
                            {
                            }
                            break;
                        case 8:
                            strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Format", "Die Bildgröße wird nicht vom gewählten Codec unterstützt.\r\nWählen Sie eine feste Größe (z.B. 640x480) und versuchen Sie es erneut");
                            try
                            {
                                oFileInfo.Delete();
                            }
                            catch
                            {
                            }
                            break;
                    }
                    // One error box is shown for every code above 1, whether or not SilentMode is
                    // set.
                    MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            Trace.WriteLine("Export Record finished");
            // Returns the worker's code, or the initial 6 when the format test above fails.
            return iResult;
        }

        /// <summary>
        /// Worker run by the progress window. The first pass measures the frame layout over the
        /// whole time range, and the second pass draws and writes every frame.
        /// </summary>
        public object Export_Worker_AVI(IProgressCallback itfProgressCallback, object oProcessData)
        {
            // Every result is stored as a boxed int, because Export_Video unboxes ProcessResult
            // with an (int) cast, which fails for any other boxed type.
            object oResult = 0;
            // The loops below walk m_oTime_ExportCurrent; the finally puts the cursor position back.
            DateTime oTime_ExportCurrent = m_oTime_ExportCurrent;
            // Writing 0 first means ProcessResult reads as success unless a later step stores
            // another code.
            if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;
            // One counter serves both passes. Every 101st loop round sleeps 5 ms, which gives
            // other threads time during a long export.
            int iSleepCounter = 0;
            // The outer try/finally restores the current time and ends the progress callback on
            // every way out.
            try
            {
                try
                {
                    // Result 3 covers a missing, disposed or empty sequence, and result 2 below
                    // covers a codec index outside the codec list.
                    if (MultiSequenz == null || MultiSequenz.IsDisposed || MultiSequenz.SingleSequenzList == null)
                    {
                        oResult = 3;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }
                    // A sequence with no single sequences is also reported as 3, before the codec
                    // index is checked.
                    if (MultiSequenz.SingleSequenzList.Count < 1)
                    {
                        oResult = 3;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }
                    // Tested here as well as in the dialog, because a caller may change the format
                    // index without going through the combo.
                    if (m_iExportVideo_Format < 0 || m_iExportVideo_Format >= m_oaCodecProperties.Count)
                    {
                        oResult = 2;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }

                    // The numbers 0..4 follow the eDisplayType_Time order and are passed to
                    // ExportData_Draw as the overlay's time format.
                    uint uiTimeFormat = 0u;
                    // An enum value without a case leaves the format at 0, the Abs_WithDate
                    // number.
                    switch (m_eDisplayType_Time)
                    {
                        case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate:
                            uiTimeFormat = 0u;
                            break;
                        case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithoutDate:
                            uiTimeFormat = 1u;
                            break;
                        case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_Seconds:
                            uiTimeFormat = 2u;
                            break;
                        case Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Start:
                            uiTimeFormat = 3u;
                            break;
                        case Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Marker:
                            uiTimeFormat = 4u;
                            break;
                    }

                    // These maxima are reset for each device in the first pass, while oTotalSize
                    // and iPosY accumulate across devices.
                    int iMaxImageHeight = 0;
                    int iMaxImageWidth = 0;
                    int iMaxDataLines = 0;
                    Size oTotalSize = new Size(0, 0);
                    int iPosY = 0;

                    // The AVI is always written at ExportAVIFrameRate frames per second, and
                    // ExportVideo_Speed sets how many seconds of recording make one second of
                    // video. The two are divided to get the recording rate. With the default 25
                    // fps and speed 100, this gives 0.25, so each video frame covers 4 s of
                    // recording. With speed 1 it gives 25, so each frame covers 40 ms.
                    double dFramesPerSecond = Math.Abs(ExportAVIFrameRate / ExportVideo_Speed);
                    // For example, speed 100 backwards gives -0.25 frames per second, so the step
                    // becomes -4 s.
                    if (ExportVideo_Speed_Backwards)
                        dFramesPerSecond *= -1d;
                    // Shown after the time in the second title line, as ExportVideo_Speed with
                    // three decimals.
                    string strSpeedText = string.Format("    ({0:f3})", ExportVideo_Speed);
                    // A speed of 0 makes the division yield infinity, and 1e7 divided by infinity
                    // is 0. The step then stays at zero ticks, and each pass below handles only
                    // one time position.
                    TimeSpan oFrameStep = new TimeSpan(0L);
                    if (dFramesPerSecond != 0d)
                        oFrameStep = new TimeSpan((long)(1e+07 / dFramesPerSecond));
                    // Only used for the progress range, so a negative duration is not rejected
                    // here.
                    TimeSpan oExportDuration = m_oTime_ExportEnd - m_oTime_ExportBeginn;
                    // The sign of the step alone selects the direction. A backward export starts
                    // at the end time and walks down until it drops below the begin time.
                    bool bBackwards = oFrameStep.Ticks < 0L;

                    // The count is read once. Both passes and the drawing loop use the same number
                    // of entries.
                    int iSequenzCount = MultiSequenz.SingleSequenzList.Count;

                    // first pass: determine the size of the video frame
                    for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                    {
                        // m_iDisplayType_Device below 0 selects all devices. Otherwise only the
                        // device with that index is measured, positioned and drawn.
                        if ((m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz) && MultiSequenz != null && !MultiSequenz.IsDisposed && MultiSequenz.SingleSequenzList != null)
                        {
                            // The template is fetched inside the loop, once for each selected
                            // device.
                            string strAnalyseText = PlugInModule.Translate("Play_ManagerCtrl.DlgText1", "Analysiere Bild: {0} von {1}");
                            // Each device is scanned over the whole range, starting from the end
                            // that matches the direction.
                            if (!bBackwards)
                                m_oTime_ExportCurrent = m_oTime_ExportBeginn;
                            else
                                m_oTime_ExportCurrent = m_oTime_ExportEnd;
                            if (itfProgressCallback != null)
                            {
                                // The progress units are Ticks / 1000, which is 100 µs. One hour
                                // of recording gives a range of 36,000,000. The int cast holds
                                // durations up to about 59.6 hours.
                                itfProgressCallback.SetRange(0L, (int)(oExportDuration.Ticks / 1000L));
                                // The progress restarts at 0 for every device, so the bar runs
                                // once per device in this pass.
                                itfProgressCallback.StepTo(0L);
                            }
                            iMaxImageHeight = 0;
                            iMaxImageWidth = 0;
                            iMaxDataLines = 0;

                            // Devices whose entry is null are skipped, and they add no row to the
                            // frame.
                            SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                            if (oSingleSequenz != null)
                            {
                                ISequenzData_Image oImageData = null;
                                // oLastImageData starts as null for each device, so the first
                                // image found is always measured.
                                ISequenzData_Image oLastImageData = null;
                                // The loop runs while the current time is inside [begin, end]. A
                                // zero step sets the time to DateTime.MaxValue after the first
                                // round, which ends the loop.
                                while (m_oTime_ExportCurrent >= m_oTime_ExportBeginn && m_oTime_ExportCurrent <= m_oTime_ExportEnd)
                                {
                                    iSleepCounter++;
                                    if (iSleepCounter > 100)
                                    {
                                        iSleepCounter = 0;
                                        Thread.Sleep(5);
                                    }
                                    // Aborting in this pass returns before any file is opened. The
                                    // outer finally still restores the time and ends the progress.
                                    if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                    {
                                        oResult = 1;
                                        if (itfProgressCallback != null)
                                            itfProgressCallback.ProcessResult = oResult;
                                        return oResult;
                                    }

                                    // The time text is only used for the progress display in this
                                    // pass.
                                    string strTime = FormatDateTime(m_oTime_ExportCurrent, m_eDisplayType_Time);
                                    if (itfProgressCallback != null)
                                    {
                                        // The analysing template receives the formatted time as
                                        // {0} and the device name as {1}.
                                        itfProgressCallback.SetInfoText(string.Format(strAnalyseText, strTime, ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName));
                                        // Progress is counted in 1000-tick units from the starting
                                        // end, so a backward run also counts up from 0.
                                        if (!bBackwards)
                                            itfProgressCallback.StepTo((int)((m_oTime_ExportCurrent.Ticks - m_oTime_ExportBeginn.Ticks) / 1000L));
                                        else
                                            itfProgressCallback.StepTo((int)((m_oTime_ExportEnd.Ticks - m_oTime_ExportCurrent.Ticks) / 1000L));
                                    }

                                    // The lock is taken on the list's SyncRoot for the lookup and
                                    // the measuring.
                                    lock (((ICollection)oSingleSequenz.SequenzDataList).SyncRoot)
                                    {
                                        // The lookup returns the image that applies at this time.
                                        // A non-image entry yields null through the as-cast and is
                                        // not measured.
                                        oImageData = oSingleSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                                        // GetSequenzData returns the same image object for every
                                        // step until the next recorded image. Comparing with the
                                        // last object measures each image once, not once per video
                                        // frame.
                                        if (oImageData != null && oLastImageData != oImageData)
                                        {
                                            try
                                            {
                                                oLastImageData = oImageData;
                                                // Line counts per overlay bit: the name (bit 0)
                                                // takes 2 lines, the status (bit 1) 9, the
                                                // parameters (bit 3) 5, and the IO variables (bit 2)
                                                // one line per IO entry. Only ISequenzData_V0101
                                                // images get the last three. These bits must match
                                                // the checkboxes and ExportData_Style.
                                                int iDataLines = 0;
                                                if ((m_iExportVideoData_Style & 1) == 1)
                                                    iDataLines += 2;
                                                if (oImageData is ISequenzData_V0101)
                                                {
                                                    if ((m_iExportVideoData_Style & 2) == 2)
                                                        iDataLines += 9;
                                                    if ((m_iExportVideoData_Style & 4) == 4)
                                                    {
                                                        ISequenzData_IO oIOData = oImageData as ISequenzData_IO;
                                                        if (oIOData != null)
                                                            iDataLines += ((ICollection)oIOData.IOList).Count;
                                                    }
                                                    if ((m_iExportVideoData_Style & 8) == 8)
                                                        iDataLines += 5;
                                                }
                                                // The largest image and the largest data block of
                                                // this device over the whole range set its row. The
                                                // row's top edge, iPosY, is stored as the
                                                // provisional image and data position in the image's
                                                // sequence data list.
                                                if (iMaxDataLines < iDataLines)
                                                    iMaxDataLines = iDataLines;

                                                Size oImageSize = oImageData.Image.Size;
                                                if (iMaxImageHeight < oImageSize.Height)
                                                    iMaxImageHeight = oImageSize.Height;
                                                if (iMaxImageWidth < oImageSize.Width)
                                                    iMaxImageWidth = oImageSize.Width;
                                                ((ISequenzData)oImageData).SequenzDataList.ExportImage_Pos = new Point(0, iPosY);
                                                ((ISequenzData)oImageData).SequenzDataList.ExportData_Pos = new Point(0, iPosY);
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failure while measuring is traced and that image
                                                // is skipped. The scan goes on.
                                                Trace.WriteLine(ex.ToString());
                                            }
                                        }
                                    }

                                    // Forward steps are positive and backward steps negative, so
                                    // adding the step moves toward the far end in either
                                    // direction.
                                    if (oFrameStep.Ticks != 0L)
                                        m_oTime_ExportCurrent += oFrameStep;
                                    else
                                        m_oTime_ExportCurrent = DateTime.MaxValue;
                                }

                                // The widest and the tallest image of this device are stored on
                                // its data list, where the second pass reads the width to place
                                // the data column.
                                lock (((ICollection)oSingleSequenz.SequenzDataList).SyncRoot)
                                {
                                    oSingleSequenz.SequenzDataList.ExportImage_Size = new Size(iMaxImageWidth, iMaxImageHeight);
                                }

                                // Each device row is as tall as its tallest image or its data
                                // block at 20 px per line, whichever is larger. For example, a 480
                                // px image with name and status overlays (11 lines = 220 px) gives
                                // a 480 px row, and the next device's row starts 480 px lower.
                                if (iMaxImageHeight > iMaxDataLines * 20)
                                {
                                    // An image-dominated row adds its image height to the total
                                    // and moves the next row's top down by the same amount.
                                    oTotalSize.Height += iMaxImageHeight;
                                    iPosY += iMaxImageHeight;
                                }
                                else
                                {
                                    oTotalSize.Height += iMaxDataLines * 20;
                                    iPosY += iMaxDataLines * 20;
                                }
                                // When overlays are shown, a 250 px data column is added to the
                                // right of the image. The frame is as wide as the widest row, so a
                                // 640 px image with data gives an 890 px frame.
                                if (iMaxDataLines > 0)
                                    iMaxImageWidth += 250;
                                // The width is the largest over all rows, while the height is the
                                // sum of all rows.
                                if (iMaxImageWidth > oTotalSize.Width)
                                    oTotalSize.Width = iMaxImageWidth;
                            }
                        }
                    }

                    // Size is a value type, so enlarging oFrameSize for the title below leaves
                    // oTotalSize unchanged.
                    Size oFrameSize = oTotalSize;
                    // Both font sizes come from the frame height before the title is added. They
                    // are clamped to 7..15 px for data and 8..20 px for the title. A 960 px frame
                    // gives 960/35 = 27, clamped to 15.
                    int iDataFontSize = oFrameSize.Height / 35;
                    if (iDataFontSize > 15)
                        iDataFontSize = 15;
                    else if (iDataFontSize < 7)
                        iDataFontSize = 7;

                    // A zero width or height means no image was found in the range for any
                    // selected device. Result 5 ends the export before any AVI file is opened.
                    if (oFrameSize.Width <= 0 || oFrameSize.Height <= 0)
                    {
                        oResult = 5;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }

                    // The wait cursor is restored in the finally of the drawing block.
                    Cursor oOldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;

                    Bitmap oFrameBitmap = null;
                    Graphics oFrameGraphics = null;
                    Bitmap oVideoBitmap = null;
                    Graphics oVideoGraphics = null;
                    // The 640x480 start value is replaced before use by a rectangle of the frame
                    // size.
                    Rectangle oTargetRect = new Rectangle(0, 0, 640, 480);

                    // For example, a 500 px frame gives 500/25 = 20, and a 150 px frame gives 6,
                    // which is raised to 8.
                    int iTitleFontSize = oFrameSize.Height / 25;
                    if (iTitleFontSize > 20)
                        iTitleFontSize = 20;
                    else if (iTitleFontSize < 8)
                        iTitleFontSize = 8;

                    // Without a title the height stays 0, and the rows keep their first-pass
                    // positions.
                    int iTitleHeight = 0;
                    if ((m_iExportVideoTitle_Style & 1) == 1)
                    {
                        // The title band holds two text lines: 5 px margin, one line, 5 px gap,
                        // another line, and 10 px below, which is 2 × font + 20. At font 20 the
                        // band is 60 px, and every device row is pushed down by that amount.
                        iTitleHeight = 5 + iTitleFontSize + 5 + iTitleFontSize + 10;
                        oFrameSize.Height += iTitleHeight;
                    }

                    // position the images and data of every device below the title
                    for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                    {
                        // Uses the same device filter as the first pass, so only measured devices
                        // are moved.
                        if ((m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz) && MultiSequenz != null && !MultiSequenz.IsDisposed && MultiSequenz.SingleSequenzList != null)
                        {
                            SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                            if (oSingleSequenz != null)
                            {
                                // The current overlay bits are stored on each device's data list
                                // before any frame is drawn.
                                oSingleSequenz.SequenzDataList.ExportData_Style = m_iExportVideoData_Style;
                                // The first pass stored positions relative to the frame top. This
                                // pass moves them below the title and places the data column 10 px
                                // right of the widest image of that device.
                                oSingleSequenz.SequenzDataList.ExportImage_Pos = new Point(oSingleSequenz.SequenzDataList.ExportImage_Pos.X, oSingleSequenz.SequenzDataList.ExportImage_Pos.Y + iTitleHeight);
                                // For example, with a widest image of 640 px and a 60 px title,
                                // the data column starts at X = 650 and 60 px below the row's
                                // first-pass top.
                                oSingleSequenz.SequenzDataList.ExportData_Pos = new Point(oSingleSequenz.SequenzDataList.ExportData_Pos.X + oSingleSequenz.SequenzDataList.ExportImage_Size.Width + 10, oSingleSequenz.SequenzDataList.ExportData_Pos.Y + iTitleHeight);
                            }
                        }
                    }

                    // Declared outside the try blocks, so the finally can dispose the manager
                    // however the block ends.
                    AviFile.AviManager oAviManager = null;
                    AviFile.VideoStream oVideoStream = null;

                    // The frame is kept at least 15 title characters wide, so the title still has
                    // room when only a small image is exported. At font 20 that is 300 px.
                    if (oFrameSize.Width < iTitleFontSize * 15)
                        oFrameSize.Width = iTitleFontSize * 15;

                    // The output size starts as the frame size and is replaced only for the
                    // indices 1..5.
                    Size oVideoSize = oFrameSize;
                    // These indices must follow the order of the size combo filled in Load. Index
                    // 0 keeps the computed frame size, and 1..5 are fixed output sizes.
                    switch (m_iExportVideo_ImageSize)
                    {
                        case 0:
                            oVideoSize = oFrameSize;
                            break;
                        case 1:
                            oVideoSize = new Size(320, 240);
                            break;
                        case 2:
                            oVideoSize = new Size(640, 480);
                            break;
                        case 3:
                            oVideoSize = new Size(800, 600);
                            break;
                        case 4:
                            oVideoSize = new Size(1024, 768);
                            break;
                        case 5:
                            oVideoSize = new Size(1280, 960);
                            break;
                    }

                    try
                    {
                        try
                        {
                            // Both bitmaps use 24-bit RGB. oFrameBitmap receives the drawing, and
                            // oVideoBitmap has the size the stream is made for.
                            oFrameBitmap = new Bitmap(oFrameSize.Width, oFrameSize.Height, PixelFormat.Format24bppRgb);
                            oVideoBitmap = new Bitmap(oVideoSize.Width, oVideoSize.Height, PixelFormat.Format24bppRgb);
                            // Without scaling, the target rectangle covers the whole frame at the
                            // origin.
                            oTargetRect = new Rectangle(new Point(0, 0), oFrameSize);
                            if (m_iExportVideo_ImageSize != 0)
                            {
                                // The frame is scaled by the smaller axis ratio to keep its aspect
                                // and is centred, leaving background bars. An 890×1020 frame in
                                // 640×480 uses 480/1020 ≈ 0.4706, giving a 418×480 rectangle at X
                                // = 111, Y = 0.
                                double dScaleX = (double)oVideoSize.Width / (double)oFrameSize.Width;
                                double dScaleY = (double)oVideoSize.Height / (double)oFrameSize.Height;
                                double dScale = 1d;
                                if (dScaleX < dScaleY)
                                    dScale = dScaleX;
                                else
                                    dScale = dScaleY;
                                oTargetRect.Width = (int)(oTargetRect.Width * dScale);
                                oTargetRect.Height = (int)(oTargetRect.Height * dScale);
                                oTargetRect.X = (oVideoSize.Width - oTargetRect.Width) / 2;
                                oTargetRect.Y = (oVideoSize.Height - oTargetRect.Height) / 2;
                            }

                            // Both fonts use the dialog's own font family. The Font constructor
                            // takes the computed sizes in points, its default unit.
                            Font oTitleFont = new Font(Font.FontFamily, (float)iTitleFontSize);
                            Font oDataFont = new Font(Font.FontFamily, (float)iDataFontSize);

                            // Black text is drawn on a background of RGB 204,204,204, which also
                            // fills the bars around a scaled frame.
                            Color oTextColor = Color.Black;
                            SolidBrush oTextBrush = new SolidBrush(oTextColor);
                            Color oBackColor = Color.FromArgb(204, 204, 204);
                            SolidBrush oBackBrush = new SolidBrush(oBackColor);

                            // Opens the AVI at the path Export_Video built. The existing file was
                            // already deleted there.
                            oAviManager = new AviFile.AviManager(m_strExportVideoFileName_Temp, false);

                            // Index 0 is the uncompressed entry the constructor puts first in the
                            // codec list. Every other index selects a queried codec by its
                            // position in that list.
                            if (m_iExportVideo_Format == 0)
                            {
                                // With size index 0, oVideoBitmap has the frame's size, so frames
                                // later added straight from oFrameBitmap fit the stream.
                                oVideoStream = oAviManager.AddVideoStream(false, (double)m_uiExportAVIFrameRate, oVideoBitmap);
                            }
                            else
                            {
                                // The index was checked against the list at the start of the
                                // worker, so this read stays inside the list.
                                AviFile.Avi.CodecProperties oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as AviFile.Avi.CodecProperties;
                                if (oCodecProperties != null)
                                {
                                    // Starting from default sets every field to zero. Only type,
                                    // handler and quality are taken from the codec and the track
                                    // bar.
                                    AviFile.Avi.AVICOMPRESSOPTIONS oCompressOptions = default(AviFile.Avi.AVICOMPRESSOPTIONS);
                                    oCompressOptions.fccType = oCodecProperties.CodecInfo.fccType;
                                    oCompressOptions.fccHandler = oCodecProperties.CodecInfo.fccHandler;
                                    oCompressOptions.dwFlags = 0u;
                                    oCompressOptions.dwKeyFrameEvery = 0u;
                                    oCompressOptions.dwInterleaveEvery = 0u;
                                    oCompressOptions.dwBytesPerSecond = 0u;
                                    // The quality track bar runs 0..10000, which is the quality
                                    // scale Video for Windows compressors take.
                                    oCompressOptions.dwQuality = (uint)m_iExportVideo_Quality;
                                    oCompressOptions.lpFormat = IntPtr.Zero;
                                    oCompressOptions.cbFormat = 0u;
                                    oCompressOptions.lpParms = IntPtr.Zero;
                                    oCompressOptions.cbParms = 0u;
                                    oVideoStream = oAviManager.AddVideoStream(oCompressOptions, (double)m_uiExportAVIFrameRate, oVideoBitmap);
                                }
                                else
                                {
                                    // A null entry at a valid index takes this branch instead of
                                    // the compress options.
                                    oVideoStream = oAviManager.AddVideoStream(true, (double)m_uiExportAVIFrameRate, oVideoBitmap);
                                }
                            }
                            // Returning here still runs the finally below, so the AVI manager is
                            // disposed and the cursor is restored.
                            if (oVideoStream == null)
                            {
                                // A missing stream is reported as 6. The message box in
                                // Export_Video shows only the generic line for it.
                                oResult = 6;
                                if (itfProgressCallback != null)
                                    itfProgressCallback.ProcessResult = oResult;
                                return oResult;
                            }

                            // Drawing uses pixel units at scale 1, so the positions computed in
                            // the layout passes map one to one onto the bitmap.
                            oFrameGraphics = Graphics.FromImage(oFrameBitmap);
                            oFrameGraphics.PageUnit = GraphicsUnit.Pixel;
                            oFrameGraphics.PageScale = 1f;

                            oVideoGraphics = Graphics.FromImage(oVideoBitmap);
                            oVideoGraphics.PageUnit = GraphicsUnit.Pixel;
                            oVideoGraphics.PageScale = 1f;

                            // The time was moved through the range in the first pass, so it is
                            // reset to the start of the chosen direction before drawing.
                            if (!bBackwards)
                                m_oTime_ExportCurrent = m_oTime_ExportBeginn;
                            else
                                m_oTime_ExportCurrent = m_oTime_ExportEnd;
                            if (itfProgressCallback != null)
                                itfProgressCallback.StepTo(0L);

                            // The export template is fetched once, before the frame loop.
                            string strExportText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");
                            string strRecordName = MultiSequenz.MultiSequenzName;
                            // The right-aligned title text is shown only after the fit test below
                            // succeeds.
                            bool bShowProductName = false;
                            int iProductNamePosX = 0;
                            string strProductName = "Zallevia SBO..-M";
                            if ((m_iExportVideoTitle_Style & 1) == 1)
                            {
                                // The right-aligned text is added to the title only if it fits
                                // next to the record name with 40 px to spare. It is then placed
                                // 10 px from the right edge.
                                if (oFrameSize.Width - (int)oFrameGraphics.MeasureString(strRecordName, oTitleFont).Width - 40 - (int)oFrameGraphics.MeasureString(strProductName, oTitleFont).Width > 0)
                                {
                                    bShowProductName = true;
                                    // For example, a 600 px wide frame and a 200 px wide text give
                                    // X = 390.
                                    iProductNamePosX = oFrameSize.Width - (int)oFrameGraphics.MeasureString(strProductName, oTitleFont).Width - 10;
                                }
                            }

                            // second pass: draw and write the frames
                            while (m_oTime_ExportCurrent >= m_oTime_ExportBeginn && m_oTime_ExportCurrent <= m_oTime_ExportEnd)
                            {
                                iSleepCounter++;
                                if (iSleepCounter > 100)
                                {
                                    iSleepCounter = 0;
                                    Thread.Sleep(5);
                                }
                                // On abort, the graphics and the AVI manager are released before
                                // returning 1. Setting the manager to null keeps the finally from
                                // disposing it a second time.
                                if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                {
                                    if (oFrameGraphics != null)
                                    {
                                        oFrameGraphics.Dispose();
                                        oFrameGraphics = null;
                                    }
                                    if (oVideoGraphics != null)
                                    {
                                        oVideoGraphics.Dispose();
                                        oVideoGraphics = null;
                                    }
                                    // The stream was created from this manager, so it is not null
                                    // here.
                                    oAviManager.Dispose();
                                    oAviManager = null;
                                    oResult = 1;
                                    if (itfProgressCallback != null)
                                        itfProgressCallback.ProcessResult = oResult;
                                    return oResult;
                                }

                                // The same string is shown in the progress text and drawn in the
                                // title line.
                                string strTime = FormatDateTime(m_oTime_ExportCurrent, m_eDisplayType_Time);
                                if (itfProgressCallback != null)
                                {
                                    // The export template receives the formatted time and the full
                                    // AVI path.
                                    itfProgressCallback.SetInfoText(string.Format(strExportText, strTime, m_strExportVideoFileName_Temp));
                                    if (!bBackwards)
                                        itfProgressCallback.StepTo((int)((m_oTime_ExportCurrent.Ticks - m_oTime_ExportBeginn.Ticks) / 1000L));
                                    else
                                        itfProgressCallback.StepTo((int)((m_oTime_ExportEnd.Ticks - m_oTime_ExportCurrent.Ticks) / 1000L));
                                }

                                // Each frame is redrawn from scratch, so areas without an image at
                                // this time show the grey background.
                                oFrameGraphics.Clear(oBackColor);

                                for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                                {
                                    if ((m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz) && MultiSequenz != null && !MultiSequenz.IsDisposed && MultiSequenz.SingleSequenzList != null)
                                    {
                                        SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                                        if (oSingleSequenz != null)
                                        {
                                            // The data list is locked while one image is looked up
                                            // and drawn, to keep other users of the list out of it
                                            // meanwhile.
                                            lock (((ICollection)oSingleSequenz.SequenzDataList).SyncRoot)
                                            {
                                                // The lookup gives the image that applies at this
                                                // time, so a slow device repeats its last image
                                                // across several frames.
                                                ISequenzData_Image oImageData = oSingleSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                                                if (oImageData != null)
                                                {
                                                    try
                                                    {
                                                        oImageData.ExportImage_Draw(oFrameGraphics);
                                                        // V0101 data receives the export begin, the marker
                                                        // and the numeric time format, so its overlay can
                                                        // show relative times. Other data draws with the
                                                        // font only.
                                                        ISequenzData_V0101 oSequenzDataV0101 = oImageData as ISequenzData_V0101;
                                                        // The as-cast decides the overload, so drawing does
                                                        // not depend on the data style bits being valid for
                                                        // that data type.
                                                        if (oSequenzDataV0101 != null)
                                                            oSequenzDataV0101.ExportData_Draw(oFrameGraphics, oDataFont, m_oTime_ExportBeginn, m_oTime_Marker, uiTimeFormat);
                                                        else
                                                            ((ISequenzData)oImageData).ExportData_Draw(oFrameGraphics, oDataFont);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Trace.WriteLine(ex.ToString());
                                                        if (oFrameGraphics != null)
                                                        {
                                                            oFrameGraphics.Dispose();
                                                            oFrameGraphics = null;
                                                        }
                                                        if (oVideoGraphics != null)
                                                        {
                                                            oVideoGraphics.Dispose();
                                                            oVideoGraphics = null;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The second title line joins the formatted time and the speed
                                // text, for example "12:30:05.250000    (100.000)".
                                if ((m_iExportVideoTitle_Style & 1) == 1)
                                {
                                    // The record name goes at (10, 5) and the time line one font
                                    // size plus 5 px lower, which fits inside the title band
                                    // reserved before.
                                    oFrameGraphics.DrawString(strRecordName, oTitleFont, oTextBrush, 10f, 5f);
                                    oFrameGraphics.DrawString(strTime + strSpeedText, oTitleFont, oTextBrush, 10f, (float)(10 + iTitleFontSize));
                                    if (bShowProductName)
                                        oFrameGraphics.DrawString(strProductName, oTitleFont, oTextBrush, (float)iProductNamePosX, 5f);
                                }

                                // Without scaling, the frame bitmap goes straight to the stream.
                                // Otherwise it is drawn centred into the fixed-size video bitmap
                                // first, and the stream was created from that bitmap's size.
                                if (m_iExportVideo_ImageSize == 0)
                                {
                                    // The frame bitmap already has the stream's size here, so no
                                    // copy is made.
                                    oVideoStream.AddFrame(oFrameBitmap);
                                }
                                else
                                {
                                    // Clearing first keeps the previous frame out of the bars
                                    // beside the scaled picture.
                                    oVideoGraphics.Clear(oBackColor);
                                    oVideoGraphics.DrawImage(oFrameBitmap, oTargetRect);
                                    oVideoStream.AddFrame(oVideoBitmap);
                                }

                                // The same advance as in the first pass, so both passes visit the
                                // same time positions.
                                if (oFrameStep.Ticks != 0L)
                                    m_oTime_ExportCurrent += oFrameStep;
                                else
                                    m_oTime_ExportCurrent = DateTime.MaxValue;
                            }

                            // Success is stored only after the last frame has been added without
                            // an exception.
                            oResult = 0;
                            if (itfProgressCallback != null)
                                itfProgressCallback.ProcessResult = oResult;
                        }
                        catch (AviFile.AviFormatException ex)
                        {
                            // A format exception gives result 8, which Export_Video reports as a
                            // frame size the codec does not take and uses to delete the partial
                            // file.
                            Trace.WriteLine("AVI Format Exception in: " + ex.ToString());
                            if (oFrameGraphics != null)
                            {
                                oFrameGraphics.Dispose();
                                oFrameGraphics = null;
                            }
                            if (oVideoGraphics != null)
                            {
                                oVideoGraphics.Dispose();
                                oVideoGraphics = null;
                            }
                            oResult = 8;
                            if (itfProgressCallback != null)
                                itfProgressCallback.ProcessResult = oResult;
                        }
                        catch (AviWriter.AviException ex)
                        {
                            // Any AviWriter exception is reported as 2, the file or write error.
                            Trace.WriteLine("AVI Exception in: " + ex.ToString());
                            if (oFrameGraphics != null)
                            {
                                oFrameGraphics.Dispose();
                                oFrameGraphics = null;
                            }
                            if (oVideoGraphics != null)
                            {
                                oVideoGraphics.Dispose();
                                oVideoGraphics = null;
                            }
                            oResult = 2;
                            if (itfProgressCallback != null)
                                itfProgressCallback.ProcessResult = oResult;
                        }
                        catch (Exception ex)
                        {
                            // Any other exception also gives 2, after the graphics objects are
                            // released.
                            Trace.WriteLine("AVI Exception in: " + ex.ToString());
                            if (oFrameGraphics != null)
                            {
                                oFrameGraphics.Dispose();
                                oFrameGraphics = null;
                            }
                            if (oVideoGraphics != null)
                            {
                                oVideoGraphics.Dispose();
                                oVideoGraphics = null;
                            }
                            oResult = 2;
                            if (itfProgressCallback != null)
                                itfProgressCallback.ProcessResult = oResult;
                        }
                    }
                    finally
                    {
                        // The AVI manager is disposed on every way out of the inner block,
                        // including the early return when no stream was made.
                        if (oAviManager != null)
                            oAviManager.Dispose();
                        // Set to null after disposal so the manager cannot be used again later in
                        // this method.
                        oAviManager = null;
                        // Restores the cursor saved before the bitmaps were made.
                        Cursor.Current = oOldCursor;
                    }

                    // After a successful run the graphics objects are still open. They are
                    // released here, after the AVI manager has been disposed in the finally above.
                    if (oFrameGraphics != null)
                    {
                        oFrameGraphics.Dispose();
                        oFrameGraphics = null;
                    }
                    if (oVideoGraphics != null)
                    {
                        oVideoGraphics.Dispose();
                        oVideoGraphics = null;
                    }
                }
                catch (ThreadAbortException)
                {
                    // ResetAbort lets the worker leave normally, so the outer finally still calls
                    // End on the progress callback. The result is 6.
                    oResult = 6;
                    if (itfProgressCallback != null)
                        itfProgressCallback.ProcessResult = oResult;
                    Trace.WriteLine("ExportWorker: ThreadAbortException");
                    Thread.ResetAbort();
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt gives 6 like an abort, but it is not reset.
                    oResult = 6;
                    if (itfProgressCallback != null)
                        itfProgressCallback.ProcessResult = oResult;
                    Trace.WriteLine("ExportWorker: ThreadInterruptedException");
                }
            }
            finally
            {
                // Puts back the time saved at the start of the worker, on every way out.
                m_oTime_ExportCurrent = oTime_ExportCurrent;
                // End is always called, on success, abort, early return and exception alike.
                if (itfProgressCallback != null)
                    itfProgressCallback.End();
            }
            // Returns the same boxed code that was stored in ProcessResult.
            return oResult;
        }

        /// <summary>
        /// The folder of the image files. The worker joins it to each name with
        /// Path.DirectorySeparatorChar.
        /// </summary>
        public string ExportImagesPath
        {
            get { return m_strExportImagesPath; }
            set { m_strExportImagesPath = value; }
        }

        /// <summary>
        /// A pattern with %R, %I, %N, %D, %T and %C, which the worker expands for each image.
        /// </summary>
        public string ExportImagesName
        {
            get { return m_strExportImagesName; }
            set { m_strExportImagesName = value; }
        }

        public bool ExportImagesAll
        {
            get { return m_bExportImagesAll; }
            set { m_bExportImagesAll = value; }
        }

        /// <summary>
        /// Index into the image format list. Values outside 0..4 export JPEG.
        /// </summary>
        public int ExportImages_Format
        {
            get { return m_iExportImages_Format; }
            set { m_iExportImages_Format = value; }
        }

        /// <summary>
        /// m_iExportImages_Format must lie in -1..4 here, because the combo rejects other indices.
        /// </summary>
        private void UpdateExportImagesControls()
        {
            // Setting the two radio buttons raises their CheckedChanged handlers, which store the
            // same choice and call this method again.
            if (m_bExportImagesAll)
            {
                m_oBtnExportImages_All.Checked = true;
                m_oBtnExportImages_Current.Checked = false;
            }
            else
            {
                m_oBtnExportImages_All.Checked = false;
                m_oBtnExportImages_Current.Checked = true;
            }
            // The disabled box is the only display of the image path.
            m_oTbExportImages_Path.Text = m_strExportImagesPath;
            m_oTbExportImages_Name.Text = m_strExportImagesName;
            m_oCmbBExportImages_Format.SelectedIndex = m_iExportImages_Format;
        }

        /// <summary>
        /// Both radio handlers set the field and then resync both buttons, so the pair stays
        /// exclusive whichever one fires.
        /// </summary>
        private void m_oBtnExportImages_All_CheckedChanged(object sender, EventArgs e)
        {
            // When this box is unchecked because Current was chosen, false is stored, which agrees
            // with the Current handler.
            m_bExportImagesAll = m_oBtnExportImages_All.Checked;
            UpdateExportImagesControls();
        }

        private void m_oBtnExportImages_Current_CheckedChanged(object sender, EventArgs e)
        {
            // Stores the inverse, so checking Current turns the range export off.
            m_bExportImagesAll = !m_oBtnExportImages_Current.Checked;
            UpdateExportImagesControls();
        }

        private void m_oBtnExportImages_Path_Browse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog oFolderDialog = new FolderBrowserDialog();
            oFolderDialog.Description = "Select the directory that you want to use as the default.";
            oFolderDialog.SelectedPath = m_strExportImagesPath;
            oFolderDialog.ShowNewFolderButton = true;
            if (oFolderDialog.ShowDialog() == DialogResult.OK)
                m_strExportImagesPath = oFolderDialog.SelectedPath;
            // Refreshes the disabled path box after the choice, whether or not the path changed.
            UpdateExportImagesControls();
        }

        private void m_oTbExportImages_Name_TextChanged(object sender, EventArgs e)
        {
            // Stores the raw pattern, and the worker expands it at export time.
            m_strExportImagesName = m_oTbExportImages_Name.Text;
        }

        private void m_oBtnExportImages_Click(object sender, EventArgs e)
        {
            // The return code is not used here, because Export_Images shows its own messages.
            Export_Images();
        }

        private void m_oCmbBExportImages_Format_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores -1 as well, and the worker treats it as JPEG.
            m_iExportImages_Format = m_oCmbBExportImages_Format.SelectedIndex;
        }

        /// <summary>
        /// Same code scheme as Export_Video. Results above 1 show a message, and only 2 and 4 add
        /// specific text.
        /// </summary>
        public int Export_Images()
        {
            // The sequence is tested inside the worker, which returns 3 when it is missing, and
            // that shows the generic error message.
            ProgressWindow oProgressWindow = new ProgressWindow(m_oPlugInModule, m_oPlugInModule);
            oProgressWindow.Text = PlugInModule.Translate("Play_ManagerCtrl.DlgTitle1", "Export");
            oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(Export_Worker_Images), ThreadPriority.Normal, "Export_Worker_JPEGs");
            // Read after the worker has run. The worker stored a boxed int before each of its
            // returns.
            int iResult = (int)oProgressWindow.ProcessResult;
            if (iResult > 1)
            {
                string strMessage = PlugInModule.Translate("Play_ManagerCtrl.ExportError", "Beim Exportieren trat ein Fehler auf") + ":\r\n";
                // The image worker does not produce code 8. Codes 3 and any others show only the
                // header line.
                switch (iResult)
                {
                    case 2:
                        strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_File", "Die Datei kann nicht erstellt werden. Eventuell wird sie bereits von einem anderen Prozess bearbeitet");
                        break;
                    case 4:
                        strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Shift", "Die Abspielgeschwindigkeit ist 0.");
                        break;
                }
                MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Traces the same end text as Export_Video.
            Trace.WriteLine("Export Record finished");
            return iResult;
        }

        /// <summary>
        /// Worker that saves the original images unchanged, either all images between begin and end
        /// or the one at the current time, for the selected devices.
        /// </summary>
        public object Export_Worker_Images(IProgressCallback itfProgressCallback, object oProcessData)
        {
            // Starts as success. A failed save or an abort replaces it later.
            object oResult = 0;
            if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;
            // The wait cursor is set on the worker's thread and restored in the outer finally.
            Cursor oOldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                try
                {
                    // The sequence is checked once, before the loops.
                    if (MultiSequenz == null || MultiSequenz.IsDisposed || MultiSequenz.SingleSequenzList == null)
                    {
                        oResult = 3;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }
                    if (MultiSequenz.SingleSequenzList.Count < 1)
                    {
                        oResult = 3;
                        if (itfProgressCallback != null)
                            itfProgressCallback.ProcessResult = oResult;
                        return oResult;
                    }

                    // Unknown indices fall back to JPEG. The cases follow the format combo order
                    // in Load.
                    string strExtension = ".jpg";
                    ImageFormat oImageFormat = ImageFormat.Jpeg;
                    // The extension and the GDI+ format are chosen together, so every file name
                    // matches its content type.
                    switch (m_iExportImages_Format)
                    {
                        case 0:
                            strExtension = ".jpg";
                            oImageFormat = ImageFormat.Jpeg;
                            break;
                        case 1:
                            strExtension = ".bmp";
                            oImageFormat = ImageFormat.Bmp;
                            break;
                        case 2:
                            strExtension = ".gif";
                            oImageFormat = ImageFormat.Gif;
                            break;
                        case 3:
                            strExtension = ".png";
                            oImageFormat = ImageFormat.Png;
                            break;
                        case 4:
                            strExtension = ".tif";
                            oImageFormat = ImageFormat.Tiff;
                            break;
                    }

                    // The count is read once, and all four loops use it.
                    int iSequenzCount = MultiSequenz.SingleSequenzList.Count;
                    int iImageCount = 0;

                    // The range mode counts and exports every image of each selected device
                    // between begin and end.
                    if (m_bExportImagesAll)
                    {
                        int iSleepCounter = 0;
                        for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                        {
                            if (m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz)
                            {
                                // Here the sleep counter rises once per device, not once per
                                // image.
                                iSleepCounter++;
                                if (iSleepCounter > 100)
                                {
                                    iSleepCounter = 0;
                                    Thread.Sleep(5);
                                }
                                // An abort during counting returns 1 before any file is written.
                                if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                {
                                    oResult = 1;
                                    if (itfProgressCallback != null)
                                        itfProgressCallback.ProcessResult = oResult;
                                    return oResult;
                                }
                                SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                                if (oSingleSequenz != null)
                                {
                                    // The counting pass only sets the progress range. The export
                                    // pass below numbers the files again from 1.
                                    for (int iData = 0; iData < ((ICollection)oSingleSequenz.SequenzDataList).Count; iData++)
                                    {
                                        // Only ISequenzData_Image entries count, and other data
                                        // types in the list are skipped.
                                        ISequenzData_Image oImageData = ((IList)oSingleSequenz.SequenzDataList)[iData] as ISequenzData_Image;
                                        // Begin and end both count as inside the range.
                                        if (oImageData != null && ((ISequenzData)oImageData).Time >= m_oTime_ExportBeginn && ((ISequenzData)oImageData).Time <= m_oTime_ExportEnd)
                                            iImageCount++;
                                    }
                                }
                            }
                        }
                        if (itfProgressCallback != null)
                        {
                            // For example, three devices with 40, 0 and 12 images in the range
                            // give a range of 52.
                            itfProgressCallback.SetRange(0L, (long)iImageCount);
                            itfProgressCallback.StepTo(0L);
                        }

                        // Reset so that the export pass numbers its files from 1.
                        iImageCount = 0;
                        for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                        {
                            if (m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz)
                            {
                                // The template is fetched for each device and later filled with
                                // the running number and the target path.
                                string strExportText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");
                                SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                                if (oSingleSequenz != null)
                                {
                                    for (int iData = 0; iData < ((ICollection)oSingleSequenz.SequenzDataList).Count; iData++)
                                    {
                                        ISequenzData_Image oImageData = ((IList)oSingleSequenz.SequenzDataList)[iData] as ISequenzData_Image;
                                        // Besides the range test, disposed images are skipped
                                        // before any file is written.
                                        if (oImageData != null && !((ISequenzData)oImageData).IsDisposed() && ((ISequenzData)oImageData).Time >= m_oTime_ExportBeginn && ((ISequenzData)oImageData).Time <= m_oTime_ExportEnd)
                                        {
                                            iSleepCounter++;
                                            if (iSleepCounter > 100)
                                            {
                                                iSleepCounter = 0;
                                                Thread.Sleep(5);
                                            }
                                            if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                            {
                                                oResult = 1;
                                                if (itfProgressCallback != null)
                                                    itfProgressCallback.ProcessResult = oResult;
                                                return oResult;
                                            }
                                            iImageCount++;

                                            StringBuilder oFileName = new StringBuilder();
                                            oFileName.Append(m_strExportImagesName);
                                            oFileName.Replace("%R", MultiSequenz.MultiSequenzName);
                                            // D5 pads to five digits. A count of 123456 would
                                            // still print in full, with six digits.
                                            oFileName.Replace("%I", iImageCount.ToString("D5"));
                                            oFileName.Replace("%N", ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName);
                                            // ToShortDateString follows the current culture. A '/'
                                            // separator is turned into '_' by the replacements
                                            // below.
                                            oFileName.Replace("%D", ((ISequenzData)oImageData).Time.ToShortDateString());
                                            oFileName.Replace("%T", ((ISequenzData)oImageData).Time.TimeOfDay.ToString());
                                            oFileName.Replace("%C", ((ISequenzData)oImageData).Counter.ToString());
                                            // The extension is appended before the character
                                            // replacements, which do not touch any of the five
                                            // extensions.
                                            oFileName.Append(strExtension);
                                            // ':' becomes '-' here, unlike the '_' used for video
                                            // names, so a time such as 12:30:05 becomes 12-30-05
                                            // in the file name.
                                            oFileName.Replace(":", "-");
                                            oFileName.Replace('\\', '_');
                                            oFileName.Replace('/', '_');
                                            oFileName.Replace('*', '_');
                                            oFileName.Replace('?', '_');
                                            // For example, path "D:\Img", pattern "%R_%I", record
                                            // "A", the first image and JPEG give
                                            // "D:\Img\A_00001.jpg".
                                            string strFilePath = m_strExportImagesPath + Path.DirectorySeparatorChar + oFileName.ToString();

                                            if (itfProgressCallback != null)
                                            {
                                                itfProgressCallback.SetInfoText(string.Format(strExportText, iImageCount.ToString(), strFilePath));
                                                // Steps the bar by one file, against the total
                                                // counted before.
                                                itfProgressCallback.Increment(1L);
                                            }
                                            // A failed save sets result 2 but does not stop the
                                            // loop, so the remaining images are still written.
                                            try
                                            {
                                                // Writes the stored image object in the chosen
                                                // format. SilentMode plays no part in this worker.
                                                oImageData.Image.Save(strFilePath, oImageFormat);
                                            }
                                            catch (Exception ex)
                                            {
                                                Trace.WriteLine("Image Export Save: " + ex.Message);
                                                oResult = 2;
                                                if (itfProgressCallback != null)
                                                    itfProgressCallback.ProcessResult = oResult;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Current-image mode takes at most one image per device, looked up at
                        // m_oTime_ExportCurrent.
                        for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                        {
                            if (m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz)
                            {
                                if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                {
                                    oResult = 1;
                                    if (itfProgressCallback != null)
                                        itfProgressCallback.ProcessResult = oResult;
                                    return oResult;
                                }
                                SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                                if (oSingleSequenz != null)
                                {
                                    // The same time lookup the AVI worker uses. It gives the image
                                    // that applies at that time, if there is one.
                                    ISequenzData_Image oImageData = oSingleSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                                    if (oImageData != null)
                                        iImageCount++;
                                }
                            }
                        }
                        if (itfProgressCallback != null)
                        {
                            itfProgressCallback.SetRange(0L, (long)iImageCount);
                            itfProgressCallback.StepTo(0L);
                        }

                        // Reset so that the files are numbered from 1 in the export loop.
                        iImageCount = 0;
                        for (int iSequenz = 0; iSequenz < iSequenzCount; iSequenz++)
                        {
                            if (m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSequenz)
                            {
                                string strExportText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");
                                SingleSequenz oSingleSequenz = MultiSequenz.SingleSequenzList[iSequenz];
                                if (oSingleSequenz != null)
                                {
                                    ISequenzData_Image oImageData = oSingleSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                                    // A disposed image is skipped here, even though the counting
                                    // loop included it.
                                    if (oImageData != null && !((ISequenzData)oImageData).IsDisposed())
                                    {
                                        if (itfProgressCallback != null && itfProgressCallback.IsAborting)
                                        {
                                            oResult = 1;
                                            if (itfProgressCallback != null)
                                                itfProgressCallback.ProcessResult = oResult;
                                            return oResult;
                                        }
                                        iImageCount++;

                                        // The name is built as in the range mode, with the same
                                        // placeholders and the same character replacements.
                                        StringBuilder oFileName = new StringBuilder();
                                        oFileName.Append(m_strExportImagesName);
                                        oFileName.Replace("%R", MultiSequenz.MultiSequenzName);
                                        oFileName.Replace("%I", iImageCount.ToString("D5"));
                                        oFileName.Replace("%N", ((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName);
                                        oFileName.Replace("%D", ((ISequenzData)oImageData).Time.ToShortDateString());
                                        oFileName.Replace("%T", ((ISequenzData)oImageData).Time.TimeOfDay.ToString());
                                        oFileName.Replace("%C", ((ISequenzData)oImageData).Counter.ToString());
                                        oFileName.Append(strExtension);
                                        oFileName.Replace(":", "-");
                                        oFileName.Replace('\\', '_');
                                        oFileName.Replace('/', '_');
                                        oFileName.Replace('*', '_');
                                        oFileName.Replace('?', '_');
                                        string strFilePath = m_strExportImagesPath + Path.DirectorySeparatorChar + oFileName.ToString();

                                        if (itfProgressCallback != null)
                                        {
                                            itfProgressCallback.SetInfoText(string.Format(strExportText, iImageCount.ToString(), strFilePath));
                                            itfProgressCallback.Increment(1L);
                                        }
                                        try
                                        {
                                            // A failed save sets 2, and the loop goes on with the
                                            // next device.
                                            oImageData.Image.Save(strFilePath, oImageFormat);
                                        }
                                        catch (Exception ex)
                                        {
                                            Trace.WriteLine("JPEG Save: " + ex.Message);
                                            oResult = 2;
                                            if (itfProgressCallback != null)
                                                itfProgressCallback.ProcessResult = oResult;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // Unlike the video worker, an abort here is reported as 1, the user-cancel
                    // code.
                    oResult = 1;
                    if (itfProgressCallback != null)
                        itfProgressCallback.ProcessResult = oResult;
                    Trace.WriteLine("ExportWorker: ThreadAbortException");
                    Thread.ResetAbort();
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt leaves the result as it was, for example 0 if nothing failed
                    // before it.
                    Trace.WriteLine("ExportWorker: ThreadInterruptedException");
                }
            }
            finally
            {
                // Restores the cursor saved at the start of this worker.
                Cursor.Current = oOldCursor;
                if (itfProgressCallback != null)
                    itfProgressCallback.End();
            }
            // Returns the same boxed code that the worker stored in ProcessResult.
            return oResult;
        }

        /// <summary>
        /// "ffffff" adds six fractional digits. Relative modes show seconds from the export begin
        /// or the marker, for example "..:1.500000".
        /// </summary>
        public string FormatDateTime(DateTime oTime, Time_RangePosition_Ctrl.eDisplayType_Time eFormat)
        {
            // Every format appends six fractional digits of the second, so frames only
            // milliseconds apart still differ in the text.
            switch (eFormat)
            {
                // DateTime.ToString() uses the current culture's date and long time without a
                // fraction, so the six digits are appended after a dot.
                case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate:
                    return oTime.ToString() + "." + oTime.ToString("ffffff");
                case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithoutDate:
                    // For example, 12:30:05.25 gives the culture's long time text followed by
                    // ".250000".
                    return oTime.ToString("T") + "." + oTime.ToString("ffffff");
                case Time_RangePosition_Ctrl.eDisplayType_Time.Abs_Seconds:
                    // Only the seconds of the minute are shown, for example "..:05.250000".
                    return string.Format("..:{0:d2}.{1}", oTime.Second, oTime.ToString("ffffff"));
                case Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Start:
                    // For example, 90.25 s after the export begin gives "..:90.250000". Times
                    // before the begin come out negative.
                    return string.Format("..:{0:f6}", (oTime - m_oTime_ExportBeginn).TotalSeconds);
                case Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Marker:
                    // Times before the marker give negative seconds, for example "..:-2.000000".
                    return string.Format("..:{0:f6}", (oTime - m_oTime_Marker).TotalSeconds);
                // Values outside the five cases fall back to the Abs_WithDate form.
                default:
                    return oTime.ToString() + "." + oTime.ToString("ffffff");
            }
        }

        /// <summary>
        /// TimeSpan text with a fraction has seven digits, and removing the last leaves six. For
        /// example, "00:00:01.2500000" becomes "00:00:01.250000", while an 8-character "00:00:01"
        /// is returned unchanged.
        /// </summary>
        public string FormatTimeSpan(TimeSpan oTimeSpan)
        {
            // The parameterless TimeSpan.ToString gives hh:mm:ss, with a seven-digit fraction only
            // when there are sub-second ticks.
            string strTimeSpan = oTimeSpan.ToString();
            int iLength = strTimeSpan.Length;
            if (iLength > 8)
                strTimeSpan = strTimeSpan.Remove(iLength - 1, 1);
            return strTimeSpan;
        }
    }
}
