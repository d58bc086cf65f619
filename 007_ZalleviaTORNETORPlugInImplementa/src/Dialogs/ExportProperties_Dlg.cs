/*
 * Turns a loaded multi-device recording (MultiSequenz) into either one AVI video or a set of
 * single image files, using the time range, current position, marker and selected device copied
 * from the player when the dialog is built. The settings start from the plug-in module's
 * Preferences, are edited through the controls, are mirrored back into the controls by
 * UpdateExportVideoControls and UpdateExportImagesControls, and are written back to Preferences
 * when the form closes. Export_Video and Export_Images run Export_Worker_AVI and
 * Export_Worker_Images on a ProgressWindow thread, then turn the integer result code each worker
 * leaves in ProcessResult into a translated error message. The AVI worker walks the time range
 * twice: the first pass sizes a layout that stacks one row per device, and the second pass draws
 * and appends each frame. The image worker saves the stored images unchanged. The AVI worker uses
 * m_oTime_ExportCurrent as its time cursor and restores it before it returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs
{
  /// <summary>
  /// Zusammenfassung für ExportProperties_Dlg.
  /// </summary>
  public class ExportProperties_Dlg : System.Windows.Forms.Form
  {
    #region Controls
    //
    // Windows Controls
    private System.Windows.Forms.Button m_oBtnOKClose;
    private System.Windows.Forms.Label m_oTbInfo;
    private System.Windows.Forms.Button m_oBtnExportVideo;
    private System.Windows.Forms.TabControl m_oTabCtrlExportTypes;
    private System.Windows.Forms.TabPage m_oTabPageVideo;
    private System.Windows.Forms.TabPage m_oTabPageImages;
    private System.Windows.Forms.Button m_oBtnExportImages;
    private System.Windows.Forms.Panel m_oPnlExportProperties;
    private System.Windows.Forms.Label m_oLblExportInfo;
    private System.Windows.Forms.ListView m_oLstVExportInfo;
    private System.Windows.Forms.ColumnHeader m_oColItemText;
    private System.Windows.Forms.ColumnHeader m_oColItemValue;
    private System.Windows.Forms.RadioButton m_oBtnExportImages_All;
    private System.Windows.Forms.RadioButton m_oBtnExportImages_Current;
    private System.Windows.Forms.TextBox m_oTbExportImages_Path;
    private System.Windows.Forms.Button m_oBtnExportImages_Path_Browse;
    private System.Windows.Forms.Label m_oLblExportImages_Path_Title;
    private System.Windows.Forms.Label m_oLblExportImages_Name_Title;
    private System.Windows.Forms.TextBox m_oTbExportImages_Name;
    private System.Windows.Forms.Label m_oLblExportImages_Format_Title;
    private System.Windows.Forms.ComboBox m_oCmbBExportImages_Format;
    private System.Windows.Forms.Label m_oLblExportImages_Name_Title2;
    /// <summary>
    /// Despite its prefix this is a TextBox, and InitializeComponent disables it, so the video path
    /// can only change through the browse button and UpdateExportVideoControls.
    /// </summary>
    private System.Windows.Forms.TextBox m_oLblExportVideo_Path;
    private System.Windows.Forms.Label m_oLblExportVideo_Path_Title;
    private System.Windows.Forms.Label m_oLblExportVideo_Name_Title;
    private System.Windows.Forms.ComboBox m_oCmbBExportVideo_Format;
    private System.Windows.Forms.TextBox m_oTbExportVideo_Name;
    private System.Windows.Forms.Label m_oLblExportVideo_Format_Title;
    private System.Windows.Forms.Label m_oLblExportVideo_Name_Title2;
    private System.Windows.Forms.Button m_oBtnExportVideo_Path_Browse;
    private System.Windows.Forms.CheckBox m_oChBExportStyle_DeviceName;
    private System.Windows.Forms.CheckBox m_oChBExportStyle_DeviceTime;
    private System.Windows.Forms.CheckBox m_oChBExportStyle_DeviceIOData;
    private System.Windows.Forms.CheckBox m_oChBExportStyle_VideoTime;
    /// <summary>
    /// InitializeComponent sets this trackbar's range to 0..10000. UpdateExportVideoControls clamps
    /// m_iExportVideo_Quality into that range before it assigns Value.
    /// </summary>
    private System.Windows.Forms.TrackBar m_oTrBExportVideo_CodecQuality;
    private System.Windows.Forms.Label m_oLblExportVideo_CodecQuality_Title;
    private System.Windows.Forms.Button m_oBtnExportVideo_FormatInfo;
    private System.Windows.Forms.Button m_oBtnExportVideo_CodecSettings;
    private System.Windows.Forms.Label m_oLblExportVideo_CodecQuality_Value;
    private System.Windows.Forms.ComboBox m_oCmbBExportVideo_ImageSize;
    private System.Windows.Forms.Label m_oLblExportVideo_ImageSize_Title;
    private System.Windows.Forms.Label m_oLblExportStyle_Title;
    private System.Windows.Forms.TextBox m_oTbExportVideo_Speed;
    private System.Windows.Forms.Label m_oLblExportVideo_Speed_Title;
    private System.Windows.Forms.CheckBox m_oChbExportVideo_Speed_FromPlayer;
    private System.Windows.Forms.Label m_oTbExportVideo_Speed_Unit;
    private System.Windows.Forms.CheckBox m_oChbExportVideo_Backwards;
    private System.Windows.Forms.CheckBox m_oChBExportStyle_DeviceParameters;
    #endregion

    private PlugInModule_SBOX_M m_oPlugInModule; // TORNETOR Plugin Object

    private System.ComponentModel.Container components = null;

    /// <summary>
    /// The recording to export. It may be null. In that case UpdateExportVideoControls disables
    /// both export buttons, and Export_Video and both workers return result code 3.
    /// </summary>
    protected MultiSequenz m_oMultiSequenz = null;

    /// <summary>
    /// The list of codec choices. Index 0 is always the uncompressed entry added in the
    /// constructor, and QueryCodecInfos appends the installed codecs after it.
    /// m_iExportVideo_Format indexes this list, and the codec combo box is filled from it in the
    /// same order.
    /// </summary>
    private System.Collections.ArrayList m_oaCodecProperties = new System.Collections.ArrayList();

    protected bool m_bSilentMode = false;            // if true then show no messagboxes
    /// <summary>
    /// The time cursor. It starts at the player's current position. Images "current" mode reads it,
    /// and Export_Worker_AVI steps it through the range and restores the saved value in its finally
    /// block.
    /// </summary>
    protected DateTime m_oTime_ExportCurrent = new DateTime();
    /// <summary>
    /// Inclusive start of the export range. Both workers accept a frame whose time t satisfies
    /// Begin &lt;= t &lt;= End.
    /// </summary>
    protected DateTime m_oTime_ExportBeginn = new DateTime();
    /// <summary>
    /// Inclusive end of the export range. The AVI worker starts here when the frame delta is
    /// negative (backwards export).
    /// </summary>
    protected DateTime m_oTime_ExportEnd = new DateTime();
    /// <summary>
    /// The reference point for the Downtime format in FormatDateTime. It is also passed to
    /// ExportData_Draw of ISequenzData_V0101 frames.
    /// </summary>
    protected DateTime m_oTime_Marker = new DateTime();
    /// <summary>
    /// Set to Timestamp in the constructor. Export_Worker_AVI maps it to a number from 0 to 4 for
    /// ExportData_Draw and uses it to format the time shown in the title bar and the progress text.
    /// </summary>
    protected Time_RangePosition_Ctrl.eDisplayType_Time m_eDisplayType_Time;
    /// <summary>
    /// The device filter used by every worker loop. A value of -1 includes all sequences, and any
    /// other value includes only the SingleSequenzList entry at that index.
    /// </summary>
    private int m_iDisplayType_Device = -1;

    /// <summary>
    /// Built by Export_Video as path + name + ".avi" before the worker starts. Export_Worker_AVI
    /// creates the AVI file under this name and shows it in the progress text.
    /// </summary>
    private string m_strExportVideoFileName_Temp;
    protected string m_strExportVideoPath = "";
    protected string m_strExportVideoName = "";
    /// <summary>
    /// This is also the SelectedIndex of the codec combo box. UpdateExportVideoControls resets any
    /// value outside m_oaCodecProperties to 0, the uncompressed entry.
    /// </summary>
    protected int m_iExportVideo_Format = 0;                // 0: zu exportierendes Videoformat ist unkomprimiert
      // 1-n: nummer des Codec im CodecInfoArray
    protected int m_iExportVideo_Quality = 10000;           // Codec Qualitätsstufe
    /// <summary>
    /// Index into the image-size combo box. 0 keeps the computed layout size, and 1 to 5 select
    /// 320x240, 640x480, 800x600, 1024x768 and 1280x960 in the worker's switch.
    /// </summary>
    protected int m_iExportVideo_ImageSize = 0;             // Feste Bildgröße wenn > 0
    /// <summary>
    /// Bit flags. Only bit value 1 is read, and it adds a two-line title bar with the recording
    /// name, current time and speed to every frame.
    /// </summary>
    protected int m_iExportVideoTitle_Style = 1;            // the style of the title of an AVI video
    /// <summary>
    /// Bit flags for the data column next to each device image: 1 for the device name, 2 for the
    /// time status, 4 for the IO variables and 8 for the recording parameters. The worker reserves
    /// 2, 9, IO count and 5 lines for these respectively.
    /// </summary>
    protected int m_iExportVideoData_Style = 1;             // the style of the data of an AVI video

    // AVI Speed variable
    protected bool m_bShowExportVideo_Speed_FromPlayer = true;    // show menu item & checkbox, to use the speed setting from the player
    /// <summary>
    /// When this is true, UpdateExportVideoControls overwrites m_dExportVideo_Speed and
    /// m_bExportVideo_Speed_Backwards from m_dExportVideo_Speed_FromPlayer.
    /// </summary>
    protected bool m_bUseExportVideo_Speed_FromPlayer = true;     // take the speed setting from the player via export plugin interface
    protected double m_dExportVideo_Speed_FromPlayer = 100;       // AVI speed factor from player
    /// <summary>
    /// Each video frame advances ExportVideo_Speed / ExportAVIFrameRate seconds of recording. For
    /// example, a speed of 100 at 25 fps gives 4 s of recording per frame, so 100 s of recording
    /// become 1 s of video.
    /// </summary>
    protected double m_dExportVideo_Speed = 100;                  // (speed at 100% means 1 sec video corresponds to 1 sec real time)
    /// <summary>
    /// When this is true, the worker negates the frame delta, starts at the end marker and walks
    /// back to the start marker.
    /// </summary>
    protected bool m_bExportVideo_Speed_Backwards = false;        // play backwards

    /// <summary>
    /// Passed to AddVideoStream as the frame rate. It is also divided by the speed to get the
    /// recording time per frame.
    /// </summary>
    protected uint m_uiExportAVIFrameRate = 25;     // AVI video frame rate

    protected int m_iExportVideo_FramePeriodMilliSec = 50;

    protected string m_strExportImagesPath = "";
    protected string m_strExportImagesName = "";
    /// <summary>
    /// Images "current" mode exports only the image at m_oTime_ExportCurrent for each selected
    /// device.
    /// </summary>
    protected bool m_bExportImagesAll = true;               // true = exportiere alles zwischen Start- und Stopmarke; false = nur aktuelle Bilder exportieren
    /// <summary>
    /// Export_Worker_Images keeps JPEG for any value outside 0..4. The image format combo box lists
    /// the extensions in this same order.
    /// </summary>
    protected int m_iExportImages_Format = 0;               // 0 = jpeg; 1 = bmp; 2 = gif; 3 = png; 4 = tiff

    //--------------------------------------------------------------------------------
    public ExportProperties_Dlg(PlugInModule_SBOX_M oPlugInModule,
          Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz,
          bool bSilentMode,
          bool bShowExportVideo_Speed_FromPlayer,
          double dExportVideo_Speed_FromPlayer)
    {
      // The module is checked first because every later step (help support, translation,
      // preferences, codec names) dereferences it.
      if (oPlugInModule == null)
        throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "ExportProperties_Dlg(): Contructor was called with null reference");

      // Stored before Translate runs, because Translate reads m_oPlugInModule.
      m_oPlugInModule = oPlugInModule;
      m_oMultiSequenz = oMultiSequenz;

      // Hinzufügen der Dialog Controls
      InitializeComponent();
      Cursor TempCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;

      #region HelpSystem procedure

      // Es wird eine Liste in der Host-Komponente über alle Controls mit Prüfung bzgl ContextHilfe, Tool-Tipps geführt.
      m_oPlugInModule.AddHelpSupport(this);
      #endregion

      // Übersetzung einstellen
      Translate();

      m_bSilentMode = bSilentMode;

      // These two values describe the caller's player and are not read from preferences.
      m_bShowExportVideo_Speed_FromPlayer = bShowExportVideo_Speed_FromPlayer;
      m_dExportVideo_Speed_FromPlayer = dExportVideo_Speed_FromPlayer;

      // The manual speed always comes from preferences. When player speed is in use,
      // UpdateExportVideoControls later replaces it.
      m_dExportVideo_Speed = m_oPlugInModule.Preferences.ExportVideo_Speed;
      // Player speed can only be used when the caller shows that option. Otherwise it is forced
      // off, whatever the stored preference says.
      if (ShowExportVideo_Speed_FromPlayer)
        m_bUseExportVideo_Speed_FromPlayer = m_oPlugInModule.Preferences.UseExportVideo_Speed_FromPlayer;
      else
        m_bUseExportVideo_Speed_FromPlayer = false;
      // The stored backwards flag. It is overwritten from the sign of the player speed while
      // player speed is in use.
      m_bExportVideo_Speed_Backwards = m_oPlugInModule.Preferences.ExportVideo_Speed_Backwards;

      // Without a recording, the four times keep the default DateTime and the device filter stays
      // at -1.
      if (MultiSequenz != null)
      {
        m_oTime_ExportBeginn = MultiSequenz.Play_StartTime;
        m_oTime_ExportEnd = MultiSequenz.Play_StopTime;
        m_oTime_ExportCurrent = MultiSequenz.Play_CurrentTime;
        m_oTime_Marker = MultiSequenz.Play_MarkerTime;
        // The player's selected sequence becomes the device filter, so only that device is
        // exported. A value of -1 exports all devices.
        m_iDisplayType_Device = MultiSequenz.Play_SelectedSingleSequenzIndex;
      }

      // The constructor always starts with Timestamp. Callers can change the format through
      // DisplayType_Time before exporting.
      m_eDisplayType_Time = Time_RangePosition_Ctrl.eDisplayType_Time.Timestamp;

      // Image settings are loaded from preferences and later saved back by
      // ExportProperties_Dlg_Closed.
      m_strExportImagesPath = m_oPlugInModule.Preferences.ExportImagesPath;
      m_strExportImagesName = m_oPlugInModule.Preferences.ExportImagesName;
      m_bExportImagesAll = m_oPlugInModule.Preferences.ExportImagesAll;
      m_iExportImages_Format = m_oPlugInModule.Preferences.ExportImages_Format;

      // The video settings are loaded without range checks. UpdateExportVideoControls clamps the
      // format index and the quality when the dialog loads.
      m_strExportVideoPath = m_oPlugInModule.Preferences.ExportVideoPath;
      m_strExportVideoName = m_oPlugInModule.Preferences.ExportVideoName;
      m_iExportVideo_Format = m_oPlugInModule.Preferences.ExportVideo_Format;
      m_iExportVideo_Quality = m_oPlugInModule.Preferences.ExportVideo_Quality;
      m_iExportVideo_ImageSize = m_oPlugInModule.Preferences.ExportVideo_ImageSize;
      m_iExportVideoTitle_Style = m_oPlugInModule.Preferences.ExportVideoTitle_Style;
      m_iExportVideoData_Style = m_oPlugInModule.Preferences.ExportVideoData_Style;

      // Codec Information abfragen
      m_oaCodecProperties.Clear();
      // The uncompressed entry is built with a default ICINFO and a translated name, and is added
      // first so that format index 0 means uncompressed.
      Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties oCodecProperties_UnCodec = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties(default(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.ICINFO), PlugInModule.Translate("ExportProperties_Dlg.VideoFormat_Uncompressed", "Unkomprimiert"), 0, false, false, false);
      m_oaCodecProperties.Add(oCodecProperties_UnCodec);
      // QueryCodecInfos receives the list by ref and adds the installed codecs after the
      // uncompressed entry.
      Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.QueryCodecInfos(ref m_oaCodecProperties);

      // Restores the cursor that was saved before the codec query.
      Cursor.Current = TempCursor;
    }

    /// <summary>
    /// Removes the dialog's help registration from the host before the components are released, so
    /// the host does not keep this form's controls after disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      #region HelpSystem procedure

      // Dieser Dialog wird der Host-Komponente mitgeteilt, damit das Dialog-Control aus einer ggf. geführt Liste bzgl ContextHilfe, Tool-Tipps entfernt wird.
      // Hinweis: Die Host-Komponente entfernt ggf autom. die Bindungen im Event-Handler "OnHelpRequest" für alle Conrols welche sich auf dieser Form befinden.
      //          Dies erspart der Programm-Entwicklung das Löschen einzelner Controls in der Dispose-Methode einzufügen.
      //          D.h. der Entwickler braucht sich nicht darum kümmern, auch wenn er evtl. die Controls manuell auf der Form löschen läßt.
      if (m_oPlugInModule as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 != null)
      {
        (m_oPlugInModule as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102).RemoveHelpSupport(this);
      }
      else
      {
        // A host that lacks IHelp_Host_V0102 cannot remove the registration, and the only trace of
        // that is this Trace line.
        System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
      }
      #endregion

      // components is null unless the designer created it. The disposing check keeps finalizer
      // calls away from managed objects.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Vom Windows Form Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportProperties_Dlg));
      this.m_oBtnOKClose = new System.Windows.Forms.Button();
      this.m_oBtnExportVideo = new System.Windows.Forms.Button();
      this.m_oTbInfo = new System.Windows.Forms.Label();
      this.m_oTabCtrlExportTypes = new System.Windows.Forms.TabControl();
      this.m_oTabPageVideo = new System.Windows.Forms.TabPage();
      this.m_oChbExportVideo_Backwards = new System.Windows.Forms.CheckBox();
      this.m_oChbExportVideo_Speed_FromPlayer = new System.Windows.Forms.CheckBox();
      this.m_oTbExportVideo_Speed = new System.Windows.Forms.TextBox();
      this.m_oLblExportVideo_Speed_Title = new System.Windows.Forms.Label();
      this.m_oLblExportStyle_Title = new System.Windows.Forms.Label();
      this.m_oTrBExportVideo_CodecQuality = new System.Windows.Forms.TrackBar();
      this.m_oLblExportVideo_Name_Title2 = new System.Windows.Forms.Label();
      this.m_oCmbBExportVideo_Format = new System.Windows.Forms.ComboBox();
      this.m_oLblExportVideo_Path = new System.Windows.Forms.TextBox();
      this.m_oLblExportVideo_Path_Title = new System.Windows.Forms.Label();
      this.m_oBtnExportVideo_Path_Browse = new System.Windows.Forms.Button();
      this.m_oTbExportVideo_Name = new System.Windows.Forms.TextBox();
      this.m_oLblExportVideo_Name_Title = new System.Windows.Forms.Label();
      this.m_oLblExportVideo_Format_Title = new System.Windows.Forms.Label();
      this.m_oLblExportVideo_CodecQuality_Title = new System.Windows.Forms.Label();
      this.m_oLblExportVideo_CodecQuality_Value = new System.Windows.Forms.Label();
      this.m_oBtnExportVideo_FormatInfo = new System.Windows.Forms.Button();
      this.m_oBtnExportVideo_CodecSettings = new System.Windows.Forms.Button();
      this.m_oCmbBExportVideo_ImageSize = new System.Windows.Forms.ComboBox();
      this.m_oLblExportVideo_ImageSize_Title = new System.Windows.Forms.Label();
      this.m_oChBExportStyle_DeviceTime = new System.Windows.Forms.CheckBox();
      this.m_oChBExportStyle_DeviceIOData = new System.Windows.Forms.CheckBox();
      this.m_oChBExportStyle_DeviceName = new System.Windows.Forms.CheckBox();
      this.m_oChBExportStyle_VideoTime = new System.Windows.Forms.CheckBox();
      this.m_oTbExportVideo_Speed_Unit = new System.Windows.Forms.Label();
      this.m_oChBExportStyle_DeviceParameters = new System.Windows.Forms.CheckBox();
      this.m_oTabPageImages = new System.Windows.Forms.TabPage();
      this.m_oCmbBExportImages_Format = new System.Windows.Forms.ComboBox();
      this.m_oLblExportImages_Name_Title2 = new System.Windows.Forms.Label();
      this.m_oTbExportImages_Path = new System.Windows.Forms.TextBox();
      this.m_oLblExportImages_Path_Title = new System.Windows.Forms.Label();
      this.m_oBtnExportImages_All = new System.Windows.Forms.RadioButton();
      this.m_oBtnExportImages = new System.Windows.Forms.Button();
      this.m_oBtnExportImages_Current = new System.Windows.Forms.RadioButton();
      this.m_oBtnExportImages_Path_Browse = new System.Windows.Forms.Button();
      this.m_oTbExportImages_Name = new System.Windows.Forms.TextBox();
      this.m_oLblExportImages_Name_Title = new System.Windows.Forms.Label();
      this.m_oLblExportImages_Format_Title = new System.Windows.Forms.Label();
      this.m_oPnlExportProperties = new System.Windows.Forms.Panel();
      this.m_oLstVExportInfo = new System.Windows.Forms.ListView();
      this.m_oColItemText = new System.Windows.Forms.ColumnHeader();
      this.m_oColItemValue = new System.Windows.Forms.ColumnHeader();
      this.m_oLblExportInfo = new System.Windows.Forms.Label();
      this.m_oTabCtrlExportTypes.SuspendLayout();
      this.m_oTabPageVideo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExportVideo_CodecQuality)).BeginInit();
      this.m_oTabPageImages.SuspendLayout();
      this.m_oPnlExportProperties.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_oBtnOKClose
      // 
      this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnOKClose.Location = new System.Drawing.Point(464, 672);
      this.m_oBtnOKClose.Name = "m_oBtnOKClose";
      this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnOKClose.TabIndex = 3;
      this.m_oBtnOKClose.Text = "Schliessen";
      // 
      // m_oBtnExportVideo
      // 
      this.m_oBtnExportVideo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportVideo.Location = new System.Drawing.Point(464, 432);
      this.m_oBtnExportVideo.Name = "m_oBtnExportVideo";
      this.m_oBtnExportVideo.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportVideo.TabIndex = 3;
      this.m_oBtnExportVideo.Text = "Exportieren";
      this.m_oBtnExportVideo.Click += new System.EventHandler(this.m_oBtnExportVideo_Click);
      // 
      // m_oTbInfo
      // 
      this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
      this.m_oTbInfo.Name = "m_oTbInfo";
      this.m_oTbInfo.Size = new System.Drawing.Size(592, 72);
      this.m_oTbInfo.TabIndex = 4;
      this.m_oTbInfo.Text = "Beim Exportieren können Sie die ausgewählte Aufnahme je nach Auswahl als Video od" +
        "er als Einzelbilder exportieren. Dabei werden die im Player verwendeten Eingest" +
        "ellungen, wie z.B. Start- und Endzeit, Geschwindigkeit, ausgewähltes Gerät etc." +
        " verwendet.";
      this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oTabCtrlExportTypes
      // 
      this.m_oTabCtrlExportTypes.Controls.Add(this.m_oTabPageVideo);
      this.m_oTabCtrlExportTypes.Controls.Add(this.m_oTabPageImages);
      this.m_oTabCtrlExportTypes.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_oTabCtrlExportTypes.Location = new System.Drawing.Point(0, 176);
      this.m_oTabCtrlExportTypes.Name = "m_oTabCtrlExportTypes";
      this.m_oTabCtrlExportTypes.SelectedIndex = 0;
      this.m_oTabCtrlExportTypes.Size = new System.Drawing.Size(592, 488);
      this.m_oTabCtrlExportTypes.TabIndex = 5;
      // 
      // m_oTabPageVideo
      // 
      this.m_oTabPageVideo.Controls.Add(this.m_oChbExportVideo_Backwards);
      this.m_oTabPageVideo.Controls.Add(this.m_oChbExportVideo_Speed_FromPlayer);
      this.m_oTabPageVideo.Controls.Add(this.m_oTbExportVideo_Speed);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Speed_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportStyle_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oTrBExportVideo_CodecQuality);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Name_Title2);
      this.m_oTabPageVideo.Controls.Add(this.m_oCmbBExportVideo_Format);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Path);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Path_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oBtnExportVideo_Path_Browse);
      this.m_oTabPageVideo.Controls.Add(this.m_oTbExportVideo_Name);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Name_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_Format_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oBtnExportVideo);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_CodecQuality_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_CodecQuality_Value);
      this.m_oTabPageVideo.Controls.Add(this.m_oBtnExportVideo_FormatInfo);
      this.m_oTabPageVideo.Controls.Add(this.m_oBtnExportVideo_CodecSettings);
      this.m_oTabPageVideo.Controls.Add(this.m_oCmbBExportVideo_ImageSize);
      this.m_oTabPageVideo.Controls.Add(this.m_oLblExportVideo_ImageSize_Title);
      this.m_oTabPageVideo.Controls.Add(this.m_oChBExportStyle_DeviceTime);
      this.m_oTabPageVideo.Controls.Add(this.m_oChBExportStyle_DeviceIOData);
      this.m_oTabPageVideo.Controls.Add(this.m_oChBExportStyle_DeviceName);
      this.m_oTabPageVideo.Controls.Add(this.m_oChBExportStyle_VideoTime);
      this.m_oTabPageVideo.Controls.Add(this.m_oTbExportVideo_Speed_Unit);
      this.m_oTabPageVideo.Controls.Add(this.m_oChBExportStyle_DeviceParameters);
      this.m_oTabPageVideo.Location = new System.Drawing.Point(4, 22);
      this.m_oTabPageVideo.Name = "m_oTabPageVideo";
      this.m_oTabPageVideo.Size = new System.Drawing.Size(584, 462);
      this.m_oTabPageVideo.TabIndex = 0;
      this.m_oTabPageVideo.Text = "Export als Video";
      // 
      // m_oChbExportVideo_Backwards
      // 
      this.m_oChbExportVideo_Backwards.Location = new System.Drawing.Point(112, 256);
      this.m_oChbExportVideo_Backwards.Name = "m_oChbExportVideo_Backwards";
      this.m_oChbExportVideo_Backwards.Size = new System.Drawing.Size(328, 21);
      this.m_oChbExportVideo_Backwards.TabIndex = 29;
      this.m_oChbExportVideo_Backwards.Text = "Wiedergabe rückwärts";
      this.m_oChbExportVideo_Backwards.CheckedChanged += new System.EventHandler(this.m_oChbExportVideo_Backwards_CheckedChanged);
      // 
      // m_oChbExportVideo_Speed_FromPlayer
      // 
      this.m_oChbExportVideo_Speed_FromPlayer.Location = new System.Drawing.Point(112, 208);
      this.m_oChbExportVideo_Speed_FromPlayer.Name = "m_oChbExportVideo_Speed_FromPlayer";
      this.m_oChbExportVideo_Speed_FromPlayer.Size = new System.Drawing.Size(328, 21);
      this.m_oChbExportVideo_Speed_FromPlayer.TabIndex = 28;
      this.m_oChbExportVideo_Speed_FromPlayer.Text = "von Player übernehmen";
      this.m_oChbExportVideo_Speed_FromPlayer.CheckedChanged += new System.EventHandler(this.m_oChbExportVideo_Speed_FromPlayer_CheckedChanged);
      // 
      // m_oTbExportVideo_Speed
      // 
      this.m_oTbExportVideo_Speed.Location = new System.Drawing.Point(112, 232);
      this.m_oTbExportVideo_Speed.Name = "m_oTbExportVideo_Speed";
      this.m_oTbExportVideo_Speed.Size = new System.Drawing.Size(112, 20);
      this.m_oTbExportVideo_Speed.TabIndex = 27;
      this.m_oTbExportVideo_Speed.Text = "textBox1";
      this.m_oTbExportVideo_Speed.Validating += new System.ComponentModel.CancelEventHandler(this.m_oTbExportVideo_Speed_Validating);
      this.m_oTbExportVideo_Speed.Validated += new System.EventHandler(this.m_oTbExportVideo_Speed_Validated);
      this.m_oTbExportVideo_Speed.TextChanged += new System.EventHandler(this.m_oTbExportVideo_Speed_TextChanged);
      // 
      // m_oLblExportVideo_Speed_Title
      // 
      this.m_oLblExportVideo_Speed_Title.Location = new System.Drawing.Point(8, 208);
      this.m_oLblExportVideo_Speed_Title.Name = "m_oLblExportVideo_Speed_Title";
      this.m_oLblExportVideo_Speed_Title.Size = new System.Drawing.Size(104, 21);
      this.m_oLblExportVideo_Speed_Title.TabIndex = 26;
      this.m_oLblExportVideo_Speed_Title.Text = "Geschwindigkeit:";
      this.m_oLblExportVideo_Speed_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oLblExportStyle_Title
      // 
      this.m_oLblExportStyle_Title.Location = new System.Drawing.Point(8, 288);
      this.m_oLblExportStyle_Title.Name = "m_oLblExportStyle_Title";
      this.m_oLblExportStyle_Title.Size = new System.Drawing.Size(432, 21);
      this.m_oLblExportStyle_Title.TabIndex = 21;
      this.m_oLblExportStyle_Title.Text = "Datenanzeige in Video:";
      this.m_oLblExportStyle_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oTrBExportVideo_CodecQuality
      // 
      this.m_oTrBExportVideo_CodecQuality.AutoSize = false;
      this.m_oTrBExportVideo_CodecQuality.Location = new System.Drawing.Point(112, 144);
      this.m_oTrBExportVideo_CodecQuality.Maximum = 10000;
      this.m_oTrBExportVideo_CodecQuality.Name = "m_oTrBExportVideo_CodecQuality";
      this.m_oTrBExportVideo_CodecQuality.Size = new System.Drawing.Size(288, 24);
      this.m_oTrBExportVideo_CodecQuality.TabIndex = 20;
      this.m_oTrBExportVideo_CodecQuality.TickStyle = System.Windows.Forms.TickStyle.None;
      this.m_oTrBExportVideo_CodecQuality.Scroll += new System.EventHandler(this.m_oTrBExportVideo_CodecQuality_Scroll);
      // 
      // m_oLblExportVideo_Name_Title2
      // 
      this.m_oLblExportVideo_Name_Title2.Location = new System.Drawing.Point(112, 72);
      this.m_oLblExportVideo_Name_Title2.Name = "m_oLblExportVideo_Name_Title2";
      this.m_oLblExportVideo_Name_Title2.Size = new System.Drawing.Size(328, 32);
      this.m_oLblExportVideo_Name_Title2.TabIndex = 17;
      this.m_oLblExportVideo_Name_Title2.Text = "Auto-Text: %R = Aufnahmename %D = Aufnahmedatum,  %T = Aufnahmezeit";
      // 
      // m_oCmbBExportVideo_Format
      // 
      this.m_oCmbBExportVideo_Format.Location = new System.Drawing.Point(112, 112);
      this.m_oCmbBExportVideo_Format.Name = "m_oCmbBExportVideo_Format";
      this.m_oCmbBExportVideo_Format.Size = new System.Drawing.Size(328, 21);
      this.m_oCmbBExportVideo_Format.TabIndex = 16;
      this.m_oCmbBExportVideo_Format.SelectedIndexChanged += new System.EventHandler(this.m_oCmbBExportVideo_Format_SelectedIndexChanged);
      // 
      // m_oLblExportVideo_Path
      // 
      this.m_oLblExportVideo_Path.Enabled = false;
      this.m_oLblExportVideo_Path.Location = new System.Drawing.Point(112, 16);
      this.m_oLblExportVideo_Path.Name = "m_oLblExportVideo_Path";
      this.m_oLblExportVideo_Path.Size = new System.Drawing.Size(328, 20);
      this.m_oLblExportVideo_Path.TabIndex = 14;
      this.m_oLblExportVideo_Path.Text = "textBox1";
      // 
      // m_oLblExportVideo_Path_Title
      // 
      this.m_oLblExportVideo_Path_Title.Location = new System.Drawing.Point(8, 16);
      this.m_oLblExportVideo_Path_Title.Name = "m_oLblExportVideo_Path_Title";
      this.m_oLblExportVideo_Path_Title.Size = new System.Drawing.Size(104, 20);
      this.m_oLblExportVideo_Path_Title.TabIndex = 13;
      this.m_oLblExportVideo_Path_Title.Text = "Verzeichnis:";
      this.m_oLblExportVideo_Path_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oBtnExportVideo_Path_Browse
      // 
      this.m_oBtnExportVideo_Path_Browse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportVideo_Path_Browse.Location = new System.Drawing.Point(464, 16);
      this.m_oBtnExportVideo_Path_Browse.Name = "m_oBtnExportVideo_Path_Browse";
      this.m_oBtnExportVideo_Path_Browse.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportVideo_Path_Browse.TabIndex = 10;
      this.m_oBtnExportVideo_Path_Browse.Text = "Ändern";
      this.m_oBtnExportVideo_Path_Browse.Click += new System.EventHandler(this.m_oBtnExportVideo_Path_Browse_Click);
      // 
      // m_oTbExportVideo_Name
      // 
      this.m_oTbExportVideo_Name.Location = new System.Drawing.Point(112, 48);
      this.m_oTbExportVideo_Name.Name = "m_oTbExportVideo_Name";
      this.m_oTbExportVideo_Name.Size = new System.Drawing.Size(328, 20);
      this.m_oTbExportVideo_Name.TabIndex = 15;
      this.m_oTbExportVideo_Name.Text = "textBox1";
      this.m_oTbExportVideo_Name.TextChanged += new System.EventHandler(this.m_oTbExportVideo_Name_TextChanged);
      // 
      // m_oLblExportVideo_Name_Title
      // 
      this.m_oLblExportVideo_Name_Title.Location = new System.Drawing.Point(8, 48);
      this.m_oLblExportVideo_Name_Title.Name = "m_oLblExportVideo_Name_Title";
      this.m_oLblExportVideo_Name_Title.Size = new System.Drawing.Size(104, 20);
      this.m_oLblExportVideo_Name_Title.TabIndex = 12;
      this.m_oLblExportVideo_Name_Title.Text = "Name:";
      this.m_oLblExportVideo_Name_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oLblExportVideo_Format_Title
      // 
      this.m_oLblExportVideo_Format_Title.Location = new System.Drawing.Point(8, 112);
      this.m_oLblExportVideo_Format_Title.Name = "m_oLblExportVideo_Format_Title";
      this.m_oLblExportVideo_Format_Title.Size = new System.Drawing.Size(104, 21);
      this.m_oLblExportVideo_Format_Title.TabIndex = 11;
      this.m_oLblExportVideo_Format_Title.Text = "Video-Codec:";
      this.m_oLblExportVideo_Format_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oLblExportVideo_CodecQuality_Title
      // 
      this.m_oLblExportVideo_CodecQuality_Title.Location = new System.Drawing.Point(8, 144);
      this.m_oLblExportVideo_CodecQuality_Title.Name = "m_oLblExportVideo_CodecQuality_Title";
      this.m_oLblExportVideo_CodecQuality_Title.Size = new System.Drawing.Size(104, 21);
      this.m_oLblExportVideo_CodecQuality_Title.TabIndex = 11;
      this.m_oLblExportVideo_CodecQuality_Title.Text = "Qualität:";
      this.m_oLblExportVideo_CodecQuality_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oLblExportVideo_CodecQuality_Value
      // 
      this.m_oLblExportVideo_CodecQuality_Value.Location = new System.Drawing.Point(400, 152);
      this.m_oLblExportVideo_CodecQuality_Value.Name = "m_oLblExportVideo_CodecQuality_Value";
      this.m_oLblExportVideo_CodecQuality_Value.Size = new System.Drawing.Size(48, 21);
      this.m_oLblExportVideo_CodecQuality_Value.TabIndex = 11;
      this.m_oLblExportVideo_CodecQuality_Value.Text = "0";
      this.m_oLblExportVideo_CodecQuality_Value.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // m_oBtnExportVideo_FormatInfo
      // 
      this.m_oBtnExportVideo_FormatInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportVideo_FormatInfo.Location = new System.Drawing.Point(464, 112);
      this.m_oBtnExportVideo_FormatInfo.Name = "m_oBtnExportVideo_FormatInfo";
      this.m_oBtnExportVideo_FormatInfo.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportVideo_FormatInfo.TabIndex = 10;
      this.m_oBtnExportVideo_FormatInfo.Text = "Info";
      this.m_oBtnExportVideo_FormatInfo.Click += new System.EventHandler(this.m_oBtnExportVideo_FormatInfo_Click);
      // 
      // m_oBtnExportVideo_CodecSettings
      // 
      this.m_oBtnExportVideo_CodecSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportVideo_CodecSettings.Location = new System.Drawing.Point(464, 144);
      this.m_oBtnExportVideo_CodecSettings.Name = "m_oBtnExportVideo_CodecSettings";
      this.m_oBtnExportVideo_CodecSettings.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportVideo_CodecSettings.TabIndex = 10;
      this.m_oBtnExportVideo_CodecSettings.Text = "Einstellungen";
      this.m_oBtnExportVideo_CodecSettings.Click += new System.EventHandler(this.m_oBtnExportVideo_CodecSettings_Click);
      // 
      // m_oCmbBExportVideo_ImageSize
      // 
      this.m_oCmbBExportVideo_ImageSize.Location = new System.Drawing.Point(112, 176);
      this.m_oCmbBExportVideo_ImageSize.Name = "m_oCmbBExportVideo_ImageSize";
      this.m_oCmbBExportVideo_ImageSize.Size = new System.Drawing.Size(328, 21);
      this.m_oCmbBExportVideo_ImageSize.TabIndex = 16;
      this.m_oCmbBExportVideo_ImageSize.SelectedIndexChanged += new System.EventHandler(this.m_oCmbBExportVideo_ImageSize_SelectedIndexChanged);
      // 
      // m_oLblExportVideo_ImageSize_Title
      // 
      this.m_oLblExportVideo_ImageSize_Title.Location = new System.Drawing.Point(8, 176);
      this.m_oLblExportVideo_ImageSize_Title.Name = "m_oLblExportVideo_ImageSize_Title";
      this.m_oLblExportVideo_ImageSize_Title.Size = new System.Drawing.Size(104, 21);
      this.m_oLblExportVideo_ImageSize_Title.TabIndex = 11;
      this.m_oLblExportVideo_ImageSize_Title.Text = "Bildgröße:";
      this.m_oLblExportVideo_ImageSize_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oChBExportStyle_DeviceTime
      // 
      this.m_oChBExportStyle_DeviceTime.Location = new System.Drawing.Point(112, 360);
      this.m_oChBExportStyle_DeviceTime.Name = "m_oChBExportStyle_DeviceTime";
      this.m_oChBExportStyle_DeviceTime.Size = new System.Drawing.Size(328, 16);
      this.m_oChBExportStyle_DeviceTime.TabIndex = 18;
      this.m_oChBExportStyle_DeviceTime.Text = "Status der Bilder pro Gerät";
      this.m_oChBExportStyle_DeviceTime.CheckedChanged += new System.EventHandler(this.m_oChBExportStyle_DeviceTime_CheckedChanged);
      // 
      // m_oChBExportStyle_DeviceIOData
      // 
      this.m_oChBExportStyle_DeviceIOData.Location = new System.Drawing.Point(112, 384);
      this.m_oChBExportStyle_DeviceIOData.Name = "m_oChBExportStyle_DeviceIOData";
      this.m_oChBExportStyle_DeviceIOData.Size = new System.Drawing.Size(328, 16);
      this.m_oChBExportStyle_DeviceIOData.TabIndex = 18;
      this.m_oChBExportStyle_DeviceIOData.Text = "Variablen der Bilder pro Gerät";
      this.m_oChBExportStyle_DeviceIOData.CheckedChanged += new System.EventHandler(this.m_oChBExportStyle_DeviceIOData_CheckedChanged);
      // 
      // m_oChBExportStyle_DeviceName
      // 
      this.m_oChBExportStyle_DeviceName.Location = new System.Drawing.Point(112, 336);
      this.m_oChBExportStyle_DeviceName.Name = "m_oChBExportStyle_DeviceName";
      this.m_oChBExportStyle_DeviceName.Size = new System.Drawing.Size(328, 16);
      this.m_oChBExportStyle_DeviceName.TabIndex = 18;
      this.m_oChBExportStyle_DeviceName.Text = "Name pro Gerät";
      this.m_oChBExportStyle_DeviceName.CheckedChanged += new System.EventHandler(this.m_oChBExportStyle_DeviceName_CheckedChanged);
      // 
      // m_oChBExportStyle_VideoTime
      // 
      this.m_oChBExportStyle_VideoTime.Location = new System.Drawing.Point(112, 312);
      this.m_oChBExportStyle_VideoTime.Name = "m_oChBExportStyle_VideoTime";
      this.m_oChBExportStyle_VideoTime.Size = new System.Drawing.Size(328, 16);
      this.m_oChBExportStyle_VideoTime.TabIndex = 18;
      this.m_oChBExportStyle_VideoTime.Text = "Titelzeile mit Aufnahmename, Zeit und Geschwindigkeit";
      this.m_oChBExportStyle_VideoTime.CheckedChanged += new System.EventHandler(this.m_oChBExportStyle_VideoTime_CheckedChanged);
      // 
      // m_oTbExportVideo_Speed_Unit
      // 
      this.m_oTbExportVideo_Speed_Unit.Location = new System.Drawing.Point(224, 232);
      this.m_oTbExportVideo_Speed_Unit.Name = "m_oTbExportVideo_Speed_Unit";
      this.m_oTbExportVideo_Speed_Unit.Size = new System.Drawing.Size(208, 21);
      this.m_oTbExportVideo_Speed_Unit.TabIndex = 26;
      this.m_oTbExportVideo_Speed_Unit.Text = "s Echtzeit entsprechen 1s Video";
      this.m_oTbExportVideo_Speed_Unit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oChBExportStyle_DeviceParameters
      // 
      this.m_oChBExportStyle_DeviceParameters.Location = new System.Drawing.Point(112, 408);
      this.m_oChBExportStyle_DeviceParameters.Name = "m_oChBExportStyle_DeviceParameters";
      this.m_oChBExportStyle_DeviceParameters.Size = new System.Drawing.Size(328, 16);
      this.m_oChBExportStyle_DeviceParameters.TabIndex = 18;
      this.m_oChBExportStyle_DeviceParameters.Text = "Aufnahmeparameter des Geräts";
      this.m_oChBExportStyle_DeviceParameters.CheckedChanged += new System.EventHandler(this.m_oChBExportStyle_DeviceParameters_CheckedChanged);
      // 
      // m_oTabPageImages
      // 
      this.m_oTabPageImages.Controls.Add(this.m_oCmbBExportImages_Format);
      this.m_oTabPageImages.Controls.Add(this.m_oLblExportImages_Name_Title2);
      this.m_oTabPageImages.Controls.Add(this.m_oTbExportImages_Path);
      this.m_oTabPageImages.Controls.Add(this.m_oLblExportImages_Path_Title);
      this.m_oTabPageImages.Controls.Add(this.m_oBtnExportImages_All);
      this.m_oTabPageImages.Controls.Add(this.m_oBtnExportImages);
      this.m_oTabPageImages.Controls.Add(this.m_oBtnExportImages_Current);
      this.m_oTabPageImages.Controls.Add(this.m_oBtnExportImages_Path_Browse);
      this.m_oTabPageImages.Controls.Add(this.m_oTbExportImages_Name);
      this.m_oTabPageImages.Controls.Add(this.m_oLblExportImages_Name_Title);
      this.m_oTabPageImages.Controls.Add(this.m_oLblExportImages_Format_Title);
      this.m_oTabPageImages.Location = new System.Drawing.Point(4, 22);
      this.m_oTabPageImages.Name = "m_oTabPageImages";
      this.m_oTabPageImages.Size = new System.Drawing.Size(584, 462);
      this.m_oTabPageImages.TabIndex = 1;
      this.m_oTabPageImages.Text = "Export als Bilder";
      // 
      // m_oCmbBExportImages_Format
      // 
      this.m_oCmbBExportImages_Format.Location = new System.Drawing.Point(120, 184);
      this.m_oCmbBExportImages_Format.Name = "m_oCmbBExportImages_Format";
      this.m_oCmbBExportImages_Format.Size = new System.Drawing.Size(328, 21);
      this.m_oCmbBExportImages_Format.TabIndex = 9;
      this.m_oCmbBExportImages_Format.Text = "comboBox1";
      this.m_oCmbBExportImages_Format.SelectedIndexChanged += new System.EventHandler(this.m_oCmbBExportImages_Format_SelectedIndexChanged);
      // 
      // m_oLblExportImages_Name_Title2
      // 
      this.m_oLblExportImages_Name_Title2.Location = new System.Drawing.Point(120, 136);
      this.m_oLblExportImages_Name_Title2.Name = "m_oLblExportImages_Name_Title2";
      this.m_oLblExportImages_Name_Title2.Size = new System.Drawing.Size(328, 40);
      this.m_oLblExportImages_Name_Title2.TabIndex = 8;
      this.m_oLblExportImages_Name_Title2.Text = "Auto-Text: %R = Aufnahmename %I = Exportzähler,  %N = Gerätename,  %D = Bilddatum" +
        ",  %T = Bildzeit,  %C = Bildnummer";
      // 
      // m_oTbExportImages_Path
      // 
      this.m_oTbExportImages_Path.Enabled = false;
      this.m_oTbExportImages_Path.Location = new System.Drawing.Point(120, 72);
      this.m_oTbExportImages_Path.Name = "m_oTbExportImages_Path";
      this.m_oTbExportImages_Path.Size = new System.Drawing.Size(328, 20);
      this.m_oTbExportImages_Path.TabIndex = 7;
      this.m_oTbExportImages_Path.Text = "textBox1";
      // 
      // m_oLblExportImages_Path_Title
      // 
      this.m_oLblExportImages_Path_Title.Location = new System.Drawing.Point(16, 72);
      this.m_oLblExportImages_Path_Title.Name = "m_oLblExportImages_Path_Title";
      this.m_oLblExportImages_Path_Title.Size = new System.Drawing.Size(104, 20);
      this.m_oLblExportImages_Path_Title.TabIndex = 6;
      this.m_oLblExportImages_Path_Title.Text = "Verzeichnis:";
      this.m_oLblExportImages_Path_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oBtnExportImages_All
      // 
      this.m_oBtnExportImages_All.Location = new System.Drawing.Point(16, 16);
      this.m_oBtnExportImages_All.Name = "m_oBtnExportImages_All";
      this.m_oBtnExportImages_All.Size = new System.Drawing.Size(456, 16);
      this.m_oBtnExportImages_All.TabIndex = 5;
      this.m_oBtnExportImages_All.Text = "Alle Bilder zwischen aktueller Start- und Stop-Marke exportieren";
      this.m_oBtnExportImages_All.CheckedChanged += new System.EventHandler(this.m_oBtnExportImages_All_CheckedChanged);
      // 
      // m_oBtnExportImages
      // 
      this.m_oBtnExportImages.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportImages.Location = new System.Drawing.Point(464, 248);
      this.m_oBtnExportImages.Name = "m_oBtnExportImages";
      this.m_oBtnExportImages.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportImages.TabIndex = 4;
      this.m_oBtnExportImages.Text = "Exportieren";
      this.m_oBtnExportImages.Click += new System.EventHandler(this.m_oBtnExportImages_Click);
      // 
      // m_oBtnExportImages_Current
      // 
      this.m_oBtnExportImages_Current.Location = new System.Drawing.Point(16, 40);
      this.m_oBtnExportImages_Current.Name = "m_oBtnExportImages_Current";
      this.m_oBtnExportImages_Current.Size = new System.Drawing.Size(456, 16);
      this.m_oBtnExportImages_Current.TabIndex = 5;
      this.m_oBtnExportImages_Current.Text = "Nur Bilder an aktueller Position exportieren";
      this.m_oBtnExportImages_Current.CheckedChanged += new System.EventHandler(this.m_oBtnExportImages_Current_CheckedChanged);
      // 
      // m_oBtnExportImages_Path_Browse
      // 
      this.m_oBtnExportImages_Path_Browse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.m_oBtnExportImages_Path_Browse.Location = new System.Drawing.Point(464, 72);
      this.m_oBtnExportImages_Path_Browse.Name = "m_oBtnExportImages_Path_Browse";
      this.m_oBtnExportImages_Path_Browse.Size = new System.Drawing.Size(112, 24);
      this.m_oBtnExportImages_Path_Browse.TabIndex = 4;
      this.m_oBtnExportImages_Path_Browse.Text = "Ändern";
      this.m_oBtnExportImages_Path_Browse.Click += new System.EventHandler(this.m_oBtnExportImages_Path_Browse_Click);
      // 
      // m_oTbExportImages_Name
      // 
      this.m_oTbExportImages_Name.Location = new System.Drawing.Point(120, 112);
      this.m_oTbExportImages_Name.Name = "m_oTbExportImages_Name";
      this.m_oTbExportImages_Name.Size = new System.Drawing.Size(328, 20);
      this.m_oTbExportImages_Name.TabIndex = 7;
      this.m_oTbExportImages_Name.Text = "textBox1";
      this.m_oTbExportImages_Name.TextChanged += new System.EventHandler(this.m_oTbExportImages_Name_TextChanged);
      // 
      // m_oLblExportImages_Name_Title
      // 
      this.m_oLblExportImages_Name_Title.Location = new System.Drawing.Point(16, 112);
      this.m_oLblExportImages_Name_Title.Name = "m_oLblExportImages_Name_Title";
      this.m_oLblExportImages_Name_Title.Size = new System.Drawing.Size(104, 20);
      this.m_oLblExportImages_Name_Title.TabIndex = 6;
      this.m_oLblExportImages_Name_Title.Text = "Name:";
      this.m_oLblExportImages_Name_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oLblExportImages_Format_Title
      // 
      this.m_oLblExportImages_Format_Title.Location = new System.Drawing.Point(16, 184);
      this.m_oLblExportImages_Format_Title.Name = "m_oLblExportImages_Format_Title";
      this.m_oLblExportImages_Format_Title.Size = new System.Drawing.Size(104, 21);
      this.m_oLblExportImages_Format_Title.TabIndex = 6;
      this.m_oLblExportImages_Format_Title.Text = "Dateiformat:";
      this.m_oLblExportImages_Format_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oPnlExportProperties
      // 
      this.m_oPnlExportProperties.Controls.Add(this.m_oLstVExportInfo);
      this.m_oPnlExportProperties.Controls.Add(this.m_oLblExportInfo);
      this.m_oPnlExportProperties.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_oPnlExportProperties.Location = new System.Drawing.Point(0, 72);
      this.m_oPnlExportProperties.Name = "m_oPnlExportProperties";
      this.m_oPnlExportProperties.Size = new System.Drawing.Size(592, 104);
      this.m_oPnlExportProperties.TabIndex = 6;
      // 
      // m_oLstVExportInfo
      // 
      this.m_oLstVExportInfo.AutoArrange = false;
      this.m_oLstVExportInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                         this.m_oColItemText,
                                                                                         this.m_oColItemValue});
      this.m_oLstVExportInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_oLstVExportInfo.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.m_oLstVExportInfo.Location = new System.Drawing.Point(0, 24);
      this.m_oLstVExportInfo.MultiSelect = false;
      this.m_oLstVExportInfo.Name = "m_oLstVExportInfo";
      this.m_oLstVExportInfo.Size = new System.Drawing.Size(592, 80);
      this.m_oLstVExportInfo.TabIndex = 1;
      this.m_oLstVExportInfo.View = System.Windows.Forms.View.Details;
      // 
      // m_oColItemText
      // 
      this.m_oColItemText.Text = "Info";
      this.m_oColItemText.Width = 100;
      // 
      // m_oColItemValue
      // 
      this.m_oColItemValue.Text = "Wert";
      this.m_oColItemValue.Width = 300;
      // 
      // m_oLblExportInfo
      // 
      this.m_oLblExportInfo.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_oLblExportInfo.Location = new System.Drawing.Point(0, 0);
      this.m_oLblExportInfo.Name = "m_oLblExportInfo";
      this.m_oLblExportInfo.Size = new System.Drawing.Size(592, 24);
      this.m_oLblExportInfo.TabIndex = 0;
      this.m_oLblExportInfo.Text = "Export Informationen";
      this.m_oLblExportInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ExportProperties_Dlg
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(592, 701);
      this.Controls.Add(this.m_oBtnOKClose);
      this.Controls.Add(this.m_oTabCtrlExportTypes);
      this.Controls.Add(this.m_oPnlExportProperties);
      this.Controls.Add(this.m_oTbInfo);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ExportProperties_Dlg";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Exportieren";
      this.Load += new System.EventHandler(this.ExportProperties_Dlg_Load);
      this.Closed += new System.EventHandler(this.ExportProperties_Dlg_Closed);
      this.m_oTabCtrlExportTypes.ResumeLayout(false);
      this.m_oTabPageVideo.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_oTrBExportVideo_CodecQuality)).EndInit();
      this.m_oTabPageImages.ResumeLayout(false);
      this.m_oPnlExportProperties.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    #region host/Dialog Life-cicle handling

    /// <summary>
    /// Replaces the designer captions with the module's translations. Each key has the form
    /// "ExportProperties_Dlg.&lt;control&gt;" and the German text is the fallback. The constructor
    /// calls it right after InitializeComponent, so every control already exists.
    /// </summary>
    protected void Translate()
    {
      // Without a module, the designer's German captions stay as they are.
      if (m_oPlugInModule != null)
      {
        this.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.Title", "Exportieren");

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
        m_oLblExportVideo_Speed_Title.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oLblExportVideo_Speed_Title", "Geschw. Faktor:");
        m_oChbExportVideo_Speed_FromPlayer.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChbExportVideo_Speed_FromPlayer", "von Player übernehmen");
        m_oTbExportVideo_Speed_Unit.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oTbExportVideo_Speed_Unit", "sec Echtzeit entsprechen 1sec Video");
        m_oChbExportVideo_Backwards.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oChbExportVideo_Backwards", "Wiedergabe rückwärts");
        m_oBtnExportVideo.Text = m_oPlugInModule.Translate("ExportProperties_Dlg.m_oBtnExportVideo", "Exportieren");
      }
    }
    #endregion

    /// <summary>
    /// Gives the worker threads and helpers typed access to the module for translations and
    /// preferences.
    /// </summary>
    protected PlugInModule_SBOX_M PlugInModule
    {
      get {return m_oPlugInModule;}
    }

    /// <summary>
    /// Read on every export and on every worker loop pass. It may be null when the dialog was
    /// opened without a recording.
    /// </summary>
    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz MultiSequenz
    {
      get { return m_oMultiSequenz; }
    }

    /// <summary>
    /// Writes the edited settings back to the module's preferences when the form closes, whether or
    /// not anything was exported.
    /// </summary>
    private void ExportProperties_Dlg_Closed(object sender, System.EventArgs e)
    {
      m_oPlugInModule.Preferences.ExportImagesPath = m_strExportImagesPath;
      m_oPlugInModule.Preferences.ExportImagesName = m_strExportImagesName;
      m_oPlugInModule.Preferences.ExportImagesAll = m_bExportImagesAll;
      m_oPlugInModule.Preferences.ExportImages_Format = m_iExportImages_Format;
      m_oPlugInModule.Preferences.ExportVideoPath = m_strExportVideoPath;
      m_oPlugInModule.Preferences.ExportVideoName = m_strExportVideoName;
      m_oPlugInModule.Preferences.ExportVideo_Format = m_iExportVideo_Format;
      m_oPlugInModule.Preferences.ExportVideo_Quality = m_iExportVideo_Quality;
      m_oPlugInModule.Preferences.ExportVideo_ImageSize = m_iExportVideo_ImageSize;
      // UseExportVideo_Speed_FromPlayer is only saved when the option was shown, so that the value
      // forced off in the constructor does not overwrite the stored preference.
      if (ShowExportVideo_Speed_FromPlayer)
        m_oPlugInModule.Preferences.UseExportVideo_Speed_FromPlayer = m_bUseExportVideo_Speed_FromPlayer;
      // While player speed is in use, UpdateExportVideoControls has already replaced this value
      // with the absolute player speed, so that value is what gets stored.
      m_oPlugInModule.Preferences.ExportVideo_Speed = m_dExportVideo_Speed;
      m_oPlugInModule.Preferences.ExportVideo_Speed_Backwards = m_bExportVideo_Speed_Backwards;
      m_oPlugInModule.Preferences.ExportVideoTitle_Style = m_iExportVideoTitle_Style;
      m_oPlugInModule.Preferences.ExportVideoData_Style = m_iExportVideoData_Style;
    }

    /// <summary>
    /// Fills the info list and the combo boxes, then mirrors the field values into the controls. It
    /// runs once, when the form is first shown.
    /// </summary>
    private void ExportProperties_Dlg_Load(object sender, System.EventArgs e)
    {
      System.Windows.Forms.Cursor TempCursor = System.Windows.Forms.Cursor.Current;
      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      // The info list is only filled when a recording exists. Otherwise it stays empty.
      m_oLstVExportInfo.Items.Clear();
      if (MultiSequenz != null)
      {
        AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColRecordName", "Name"), MultiSequenz.MultiSequenzName);
        AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColRemarks", "Bemerkungen"), MultiSequenz.MultiSequenzRemark);
        // The start, stop and current times always use the Absolute format here, whatever
        // DisplayType_Time is set to.
        AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColStart", "Start"), FormatDateTime(m_oTime_ExportBeginn, Time_RangePosition_Ctrl.eDisplayType_Time.Absolute));
        AddExportInfoItem(PlugInModule.Translate("Record_ArchiveCtrl.m_oColStop", "Stop"), FormatDateTime(m_oTime_ExportEnd, Time_RangePosition_Ctrl.eDisplayType_Time.Absolute));
        AddExportInfoItem(PlugInModule.Translate("ExportProperties_Dlg.ExportInfo_CurrentFrame", "Aktuelles Bild"), FormatDateTime(m_oTime_ExportCurrent, Time_RangePosition_Ctrl.eDisplayType_Time.Absolute));
      }

      // The combo box holds the CodecProperties objects themselves, so the text shown comes from
      // their ToString. Null entries are skipped.
      m_oCmbBExportVideo_Format.Items.Clear();
      foreach (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties oCodecProperties in m_oaCodecProperties)
      {
        if (oCodecProperties != null)
        {
          m_oCmbBExportVideo_Format.Items.Add(oCodecProperties);
        }
      }

      // The order of these entries must match the switch on m_iExportVideo_ImageSize in
      // Export_Worker_AVI: entry 0 keeps the computed size, and entries 1 to 5 are fixed sizes.
      m_oCmbBExportVideo_ImageSize.Items.Clear();
      m_oCmbBExportVideo_ImageSize.Items.Add(PlugInModule.Translate("ExportProperties_Dlg.VideoSize_FromExport", "Größe aus Exportdaten"));
      m_oCmbBExportVideo_ImageSize.Items.Add("320x240");
      m_oCmbBExportVideo_ImageSize.Items.Add("640x480");
      m_oCmbBExportVideo_ImageSize.Items.Add("800x600");
      m_oCmbBExportVideo_ImageSize.Items.Add("1024x768");
      m_oCmbBExportVideo_ImageSize.Items.Add("1280x960");

      // This call comes after both video combo boxes are filled, so that the SelectedIndex values
      // it assigns fall inside their item lists.
      UpdateExportVideoControls();

      // The order must match the switch in Export_Worker_Images (0 jpg, 1 bmp, 2 gif, 3 png, 4
      // tif).
      m_oCmbBExportImages_Format.Items.Add(".jpg");
      m_oCmbBExportImages_Format.Items.Add(".bmp");
      m_oCmbBExportImages_Format.Items.Add(".gif");
      m_oCmbBExportImages_Format.Items.Add(".png");
      m_oCmbBExportImages_Format.Items.Add(".tif");

      // Runs after the format combo box is filled, because it assigns m_iExportImages_Format as
      // that box's SelectedIndex.
      UpdateExportImagesControls();

      System.Windows.Forms.Cursor.Current = TempCursor;
    }

    /// <summary>
    /// Adds one row to the details view: the label goes in the first column and the value in the
    /// second, as a subitem.
    /// </summary>
    private void AddExportInfoItem(string strItemName, string strItemValue)
    {
      System.Windows.Forms.ListViewItem oItem = null;

      oItem = new ListViewItem(strItemName);
      oItem.SubItems.Add(strItemValue);

      m_oLstVExportInfo.Items.Add(oItem);
    }

    public bool SilentMode
    {
      get { return m_bSilentMode; }
      set { m_bSilentMode = value; }
    }

    /// <summary>
    /// The device filter the workers apply. Setting it before an export changes which sequences are
    /// laid out and saved.
    /// </summary>
    public int DisplayType_Device
    {
      get { return m_iDisplayType_Device; }
      set { m_iDisplayType_Device = value; }
    }

    /// <summary>
    /// The time format used for the title bar and the progress text in the AVI worker. It is mapped
    /// to 0 to 4 for ExportData_Draw.
    /// </summary>
    public Time_RangePosition_Ctrl.eDisplayType_Time DisplayType_Time
    {
      get { return m_eDisplayType_Time; }
      set { m_eDisplayType_Time = value; }
    }

    /// <summary>
    /// The cursor for the images "current" mode and the AVI worker's starting value. Setting it
    /// changes which frame a "current" export saves.
    /// </summary>
    public DateTime Time_ExportCurrent
    {
      get { return m_oTime_ExportCurrent; }
      set { m_oTime_ExportCurrent = value; }
    }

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
    /// Read by the constructor, by UpdateExportVideoControls and by the Closed handler to decide
    /// whether the player speed option is offered and saved.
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

    // if value is negetiv the value was already backward.
    public double ExportVideo_Speed_FromPlayer
    {
      // UpdateExportVideoControls turns the sign into m_bExportVideo_Speed_Backwards and keeps
      // only the absolute value as the speed.
      get { return m_dExportVideo_Speed_FromPlayer; }
      set { m_dExportVideo_Speed_FromPlayer = value; }
    }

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
    /// The video frame rate. The AVI worker divides it by ExportVideo_Speed to get the time step
    /// per frame.
    /// </summary>
    public uint ExportAVIFrameRate
    {
      get { return m_uiExportAVIFrameRate; }
      set { m_uiExportAVIFrameRate = value; }
    }

    public string ExportVideoName
    {
      get { return m_strExportVideoName; }
      set { m_strExportVideoName = value; }
    }

    /// <summary>
    /// Lets the user choose the video folder. On Cancel the path is kept, and the update call
    /// refreshes the read-only path box either way.
    /// </summary>
    private void m_oBtnExportVideo_Path_Browse_Click(object sender, System.EventArgs e)
    {
      // Use the dialog to get the desired path.
      FolderBrowserDialog dbrowser = new FolderBrowserDialog();
      // The description text is fixed English and is not passed through Translate.
      dbrowser.Description = "Select the directory that you want to use as the default.";
      dbrowser.SelectedPath = m_strExportVideoPath;
      dbrowser.ShowNewFolderButton = true;
      if (dbrowser.ShowDialog()==DialogResult.OK)
        m_strExportVideoPath = dbrowser.SelectedPath;

      UpdateExportVideoControls();
    }

    /// <summary>
    /// Keeps the name field equal to the text box. UpdateExportVideoControls writes the field back
    /// into the box, which raises this event again with the same text.
    /// </summary>
    private void m_oTbExportVideo_Name_TextChanged(object sender, System.EventArgs e)
    {
      m_strExportVideoName = m_oTbExportVideo_Name.Text;
    }

    /// <summary>
    /// Toggles bit value 1 of the title style. The clearing mask int.MaxValue - 1 removes that bit
    /// and also the sign bit.
    /// </summary>
    private void m_oChBExportStyle_VideoTime_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oChBExportStyle_VideoTime.Checked)
        m_iExportVideoTitle_Style |= 1;
      else
        m_iExportVideoTitle_Style &= unchecked(int.MaxValue - 1);

      // UpdateExportVideoControls rewrites every checkbox from the flags. Setting Checked to a
      // value it already has raises no CheckedChanged, so this round trip ends after one pass.
      UpdateExportVideoControls();
    }

    /// <summary>
    /// Toggles bit value 1 (device name) of the data style, and rebuilds the controls from the
    /// flags.
    /// </summary>
    private void m_oChBExportStyle_DeviceName_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oChBExportStyle_DeviceName.Checked)
        m_iExportVideoData_Style |= 1;
      else
        m_iExportVideoData_Style &= unchecked(int.MaxValue - 1);

      UpdateExportVideoControls();
    }

    /// <summary>
    /// Toggles bit value 2 (time status) of the data style. The mask int.MaxValue - 2 clears that
    /// bit and the sign bit.
    /// </summary>
    private void m_oChBExportStyle_DeviceTime_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oChBExportStyle_DeviceTime.Checked)
        m_iExportVideoData_Style |= 2;
      else
        m_iExportVideoData_Style &= unchecked(int.MaxValue - 2);

      UpdateExportVideoControls();
    }

    /// <summary>
    /// Toggles bit value 4 (IO variables) of the data style. The AVI worker reserves one data line
    /// per IO list entry for it.
    /// </summary>
    private void m_oChBExportStyle_DeviceIOData_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oChBExportStyle_DeviceIOData.Checked)
        m_iExportVideoData_Style |= 4;
      else
        m_iExportVideoData_Style &= unchecked(int.MaxValue - 4);

      UpdateExportVideoControls();
    }

    /// <summary>
    /// Toggles bit value 8 (recording parameters) of the data style, for which the AVI worker
    /// reserves 5 data lines.
    /// </summary>
    private void m_oChBExportStyle_DeviceParameters_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oChBExportStyle_DeviceParameters.Checked)
        m_iExportVideoData_Style |= 8;
      else
        m_iExportVideoData_Style &= unchecked(int.MaxValue - 8);

      UpdateExportVideoControls();
    }

    /// <summary>
    /// The combo box index is used directly as the index into m_oaCodecProperties, so the two lists
    /// must stay in the same order.
    /// </summary>
    private void m_oCmbBExportVideo_Format_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_iExportVideo_Format = m_oCmbBExportVideo_Format.SelectedIndex;
      UpdateExportVideoControls();
    }

    /// <summary>
    /// The index is stored as is. Export_Worker_AVI turns 1 to 5 into fixed output sizes and treats
    /// 0 as the computed size.
    /// </summary>
    private void m_oCmbBExportVideo_ImageSize_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_iExportVideo_ImageSize = m_oCmbBExportVideo_ImageSize.SelectedIndex;
      UpdateExportVideoControls();
    }

    private void m_oBtnExportVideo_FormatInfo_Click(object sender, System.EventArgs e)
    {

    }

    /// <summary>
    /// Opens the configuration dialog of the selected codec, with this form's handle as owner. It
    /// does nothing for an index outside the codec list or for a codec without InfoSupport, and the
    /// returned flags are not used.
    /// </summary>
    private void m_oBtnExportVideo_CodecSettings_Click(object sender, System.EventArgs e)
    {
      // bereite showing the dialogbox for specific codec oder format
      if (m_iExportVideo_Format >= 0
            && m_iExportVideo_Format < m_oaCodecProperties.Count)
      {
        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties;
        if (oCodecProperties != null)
        {
          if (oCodecProperties.InfoSupport)
          {
            uint dwFlagsUsed;
            Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.ShowCodecConfigDlg(oCodecProperties.CodecInfo, this.Handle, out dwFlagsUsed);
          }
        }
      }
    }

    /// <summary>
    /// Takes the trackbar value (0..10000) as the codec quality. The update call then shows the
    /// number in the label next to the trackbar.
    /// </summary>
    private void m_oTrBExportVideo_CodecQuality_Scroll(object sender, System.EventArgs e)
    {
      m_iExportVideo_Quality = m_oTrBExportVideo_CodecQuality.Value;
      UpdateExportVideoControls();
    }

    /// <summary>
    /// The checkbox only takes effect while the option is offered. Otherwise
    /// m_bUseExportVideo_Speed_FromPlayer stays false.
    /// </summary>
    private void m_oChbExportVideo_Speed_FromPlayer_CheckedChanged(object sender, System.EventArgs e)
    {
      if (ShowExportVideo_Speed_FromPlayer)
        m_bUseExportVideo_Speed_FromPlayer = m_oChbExportVideo_Speed_FromPlayer.Checked;
      UpdateExportVideoControls();
    }

    private void m_oTbExportVideo_Speed_TextChanged(object sender, System.EventArgs e)
    {
    }

    /// <summary>
    /// Checks the manual speed text before focus leaves the box. It is skipped while player speed
    /// is in use, because the box is then disabled and refilled by UpdateExportVideoControls.
    /// </summary>
    private void m_oTbExportVideo_Speed_Validating(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!m_bUseExportVideo_Speed_FromPlayer)
      {
        // dTempSpeed holds the last accepted speed, so that an invalid entry can be restored.
        double dSpeed = 0, dTempSpeed = m_dExportVideo_Speed;
        bool bValid = true;
        e.Cancel = false;
        try
        {
          dSpeed = System.Convert.ToDouble(m_oTbExportVideo_Speed.Text);
        }
        catch
        {
          bValid = false;
        }
        if (!bValid)
        {
          System.Windows.Forms.MessageBox.Show(PlugInModule.Translate("DialogTitle.ParaErr", "Es wurde ein ungültiger Wert eingegeben. Der Wert wird zurückgesetzt"), PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
          m_oTbExportVideo_Speed.Text = dTempSpeed.ToString();

          // Cancelling the event keeps focus in the text box until it holds a number.
          e.Cancel = true;
        }
      }
    }

    /// <summary>
    /// Stores the speed once the text has passed validation. An empty text leaves the stored speed
    /// unchanged, and any conversion error is silently ignored.
    /// </summary>
    private void m_oTbExportVideo_Speed_Validated(object sender, System.EventArgs e)
    {
      if (!m_bUseExportVideo_Speed_FromPlayer)
      {
        try
        {
          if (m_oTbExportVideo_Speed.Text.Length > 0)
          {
            m_dExportVideo_Speed = System.Convert.ToDouble(m_oTbExportVideo_Speed.Text);

            // The direction is kept in the backwards checkbox, so the sign is dropped. For
            // example, -50 is stored as 50.
            if (m_dExportVideo_Speed < 0)
            {
              m_dExportVideo_Speed = Math.Abs(m_dExportVideo_Speed);
            }

            UpdateExportVideoControls();
          }
        }
        catch
        {
        }
      }
    }

    /// <summary>
    /// Only enabled while the manual speed is in use. While player speed is in use, the flag is
    /// taken from the sign of the player speed.
    /// </summary>
    private void m_oChbExportVideo_Backwards_CheckedChanged(object sender, System.EventArgs e)
    {
      m_bExportVideo_Speed_Backwards = m_oChbExportVideo_Backwards.Checked;
      UpdateExportVideoControls();
    }

    /// <summary>
    /// Copies all video fields into the controls and clamps invalid values. Most video handlers
    /// call it after changing a field. Because the assignments here raise change events, values the
    /// user cannot see are corrected here before the controls are set.
    /// </summary>
    private void UpdateExportVideoControls()
    {
      // Both export buttons, on both tabs, are enabled only when a recording is present.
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

      // Each checkbox follows its bit: title bit 1, and data bits 1, 2, 4 and 8.
      if (((m_iExportVideoTitle_Style & 1) == 1))
        m_oChBExportStyle_VideoTime.Checked = true;
      else
        m_oChBExportStyle_VideoTime.Checked = false;
      if (((m_iExportVideoData_Style & 1) == 1))
        m_oChBExportStyle_DeviceName.Checked = true;
      else
        m_oChBExportStyle_DeviceName.Checked = false;
      if (((m_iExportVideoData_Style & 2) == 2))
        m_oChBExportStyle_DeviceTime.Checked = true;
      else
        m_oChBExportStyle_DeviceTime.Checked = false;
      if (((m_iExportVideoData_Style & 4) == 4))
        m_oChBExportStyle_DeviceIOData.Checked = true;
      else
        m_oChBExportStyle_DeviceIOData.Checked = false;
      if (((m_iExportVideoData_Style & 8) == 8))
        m_oChBExportStyle_DeviceParameters.Checked = true;
      else
        m_oChBExportStyle_DeviceParameters.Checked = false;

      // The path box and the name box are both refreshed. The path box can only change through the
      // browse dialogs.
      m_oLblExportVideo_Path.Text = m_strExportVideoPath;
      m_oTbExportVideo_Name.Text = m_strExportVideoName;

      // An unknown codec index falls back to 0, the uncompressed entry, before it is applied to
      // the combo box.
      if (!(m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oaCodecProperties.Count))
        m_iExportVideo_Format = 0;
      // This check is needed because the combo box can hold fewer items than m_oaCodecProperties
      // when null entries were skipped.
      if (m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oCmbBExportVideo_Format.Items.Count)
        m_oCmbBExportVideo_Format.SelectedIndex = m_iExportVideo_Format;

      // Only an index inside the size list is applied. Otherwise the combo box keeps its current
      // selection.
      if (m_iExportVideo_ImageSize >= 0 && m_iExportVideo_ImageSize < m_oCmbBExportVideo_ImageSize.Items.Count)
        m_oCmbBExportVideo_ImageSize.SelectedIndex = m_iExportVideo_ImageSize;

      if (!(m_iExportVideo_Quality >= m_oTrBExportVideo_CodecQuality.Minimum && m_iExportVideo_Quality <= m_oTrBExportVideo_CodecQuality.Maximum))
        m_iExportVideo_Quality = m_oTrBExportVideo_CodecQuality.Maximum;

      if (ShowExportVideo_Speed_FromPlayer)
      {
        m_oChbExportVideo_Speed_FromPlayer.Enabled = true;
        m_oChbExportVideo_Speed_FromPlayer.Checked = m_bUseExportVideo_Speed_FromPlayer;
        // While player speed is in use, the manual speed box and the backwards checkbox are
        // locked, and their values come from the player.
        if (m_bUseExportVideo_Speed_FromPlayer)
        {
          m_oTbExportVideo_Speed.Enabled = false;
          m_oChbExportVideo_Backwards.Enabled = false;
          // The sign of the player speed becomes the direction. For example, -200 gives backwards
          // = true and a speed of 200.
          if (ExportVideo_Speed_FromPlayer < 0)
            m_bExportVideo_Speed_Backwards = true;
          else
            m_bExportVideo_Speed_Backwards = false;
          m_dExportVideo_Speed = Math.Abs(ExportVideo_Speed_FromPlayer);
        }
        else
        {
          m_oTbExportVideo_Speed.Enabled = true;
          m_oChbExportVideo_Backwards.Enabled = true;
        }
      }
      else
      {
        // Without the player option, the manual speed and direction are always editable.
        m_oChbExportVideo_Speed_FromPlayer.Enabled = false;
        m_oTbExportVideo_Speed.Enabled = true;
        m_oChbExportVideo_Backwards.Enabled = true;
      }
      // The speed box shows the speed just chosen, which is the player value or the manual value.
      m_oTbExportVideo_Speed.Text = m_dExportVideo_Speed.ToString();
      m_oChbExportVideo_Backwards.Checked = m_bExportVideo_Speed_Backwards;

      m_oTrBExportVideo_CodecQuality.Value = m_iExportVideo_Quality;

      // The quality row is only visible for a codec that reports QualitySupport. The info and
      // settings buttons are hidden in each branch here.
      if (m_iExportVideo_Format >= 0
            && m_iExportVideo_Format < m_oaCodecProperties.Count)
      {
        Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties;
        if (oCodecProperties != null)
        {
          m_oBtnExportVideo_FormatInfo.Visible = false;
          m_oBtnExportVideo_CodecSettings.Visible = false;
          if (oCodecProperties.QualitySupport)
          {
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
        else
        {
          m_oBtnExportVideo_FormatInfo.Visible = false;
          m_oBtnExportVideo_CodecSettings.Visible = false;
          m_oLblExportVideo_CodecQuality_Value.Visible = false;
          m_oTrBExportVideo_CodecQuality.Visible = false;
          m_oLblExportVideo_CodecQuality_Title.Visible = false;
        }
      }
      else
      {
        m_oBtnExportVideo_FormatInfo.Visible = false;
        m_oBtnExportVideo_CodecSettings.Visible = false;
        m_oLblExportVideo_CodecQuality_Value.Visible = false;
        m_oTrBExportVideo_CodecQuality.Visible = false;
        m_oLblExportVideo_CodecQuality_Title.Visible = false;
      }
    }

    /// <summary>
    /// The result code of the export is not used here. Errors have already been shown to the user
    /// inside Export_Video.
    /// </summary>
    private void m_oBtnExportVideo_Click(object sender, System.EventArgs e)
    {
      Export_Video();
    }

    /// <summary>
    /// Builds the target AVI path, resolves any existing file, and runs Export_Worker_AVI in a
    /// ProgressWindow. It returns the worker's code (0 success, 1 cancelled, 2 file error, 3 no
    /// data, 5 empty layout, 6 failure, 8 size not supported by the codec), or 1 or 6 from the
    /// overwrite step.
    /// </summary>
    public int Export_Video()
    {
      // 6 stays the result if the worker never sets a code.
      int iExportResult = 6;

      if (MultiSequenz == null)
        return 3;

      // This branch runs for every format index of 0 or more.
      if (m_iExportVideo_Format == 0
           || m_iExportVideo_Format >= 1)
      {

        // Corect forbidden Filename characters
        string strFileName = m_strExportVideoName;

        // Auto-Text replacement
        strFileName = strFileName.Replace("%R", MultiSequenz.MultiSequenzName);
        // %D and %T use the date and the time of day returned by
        // MultiSequenz.GetRecordData_MinTime(). It is only queried when the token is present in
        // the name.
        if (strFileName.IndexOf("%D") >= 0)
          strFileName = strFileName.Replace("%D", MultiSequenz.GetRecordData_MinTime().ToShortDateString());
        if (strFileName.IndexOf("%T") >= 0)
          strFileName = strFileName.Replace("%T", MultiSequenz.GetRecordData_MinTime().TimeOfDay.ToString());

        // Characters that are not valid in paths or file names become '_'. For example, the %T
        // text "08:15:00" becomes "08_15_00".
        for (int i = 0; i < System.IO.Path.GetInvalidPathChars().Length; i++)
          strFileName = strFileName.Replace(System.IO.Path.GetInvalidPathChars()[i], '_');
        for (int i = 0; i < System.IO.Path.GetInvalidFileNameChars().Length; i++)
          strFileName = strFileName.Replace(System.IO.Path.GetInvalidFileNameChars()[i], '_');

        strFileName = strFileName.Replace(':', '_');
        strFileName = strFileName.Replace('\\', '_');
        strFileName = strFileName.Replace('/', '_');
        strFileName = strFileName.Replace('*', '_');
        strFileName = strFileName.Replace('?', '_');

        // Doubled backslashes after the first character are collapsed, so a folder path ending in
        // a backslash does not produce "\\" before the name, while a network path keeps its
        // leading pair.
        m_strExportVideoFileName_Temp = m_strExportVideoPath + "\\" + strFileName + ".avi";
        m_strExportVideoFileName_Temp = m_strExportVideoFileName_Temp.Substring(0, 1) + m_strExportVideoFileName_Temp.Substring(1).Replace("\\\\", "\\");

        // FileInfo is only used to test for and delete an old file. The AVI file itself is created
        // by the worker.
        FileInfo oVideoFileInfo = new FileInfo(m_strExportVideoFileName_Temp);

        // An existing file must be removed first because the worker writes a new AVI under the
        // same name.
        if (oVideoFileInfo.Exists)
        {
          if (!SilentMode)
          {
            // Cancel returns 1 and leaves the file untouched. In silent mode the question is
            // skipped and the file is overwritten.
            if (DialogResult.OK != MessageBox.Show(PlugInModule.Translate("ExportProperties_Dlg.OverwriteExisting", "Die Datei existiert bereits.\r\nSoll die Datei überschrieben werden ?"), PlugInModule.Translate("ExportProperties_Dlg.Title", "Exportieren"), MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
              return 1;
          }
          try
          {
            oVideoFileInfo.Delete();
          }
          catch
          {
            // This message is shown even in silent mode, and the export then stops with 6.
            MessageBox.Show(PlugInModule.Translate("ExportProperties_Dlg.OverwriteExistingFailed", "Die Datei kann nicht gelöscht werden.\r\nEventuell greifen noch andere Programme auf die Datei zu."));
            return 6;
          }
        }

        // The module is passed as both the help provider and the translation provider of the
        // progress window.
        ProgressWindow oProgressWindow = new ProgressWindow((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)m_oPlugInModule, (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)m_oPlugInModule);
        oProgressWindow.Text = PlugInModule.Translate("Play_ManagerCtrl.DlgTitle1", "Export");
        // The worker runs on a thread started by the progress window with normal priority. Its
        // code is read from ProcessResult after StartThread_DoWork returns.
        oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(Export_Worker_AVI), ThreadPriority.Normal, "Export_Worker_AVI");

        iExportResult = (int)(oProgressWindow.ProcessResult);

        // Codes 0 (success) and 1 (cancelled) produce no message. Every higher code shows the
        // error box.
        if (iExportResult > 1)
        {
          string strMessage = PlugInModule.Translate("Play_ManagerCtrl.ExportError", "Beim Exportieren trat ein Fehler auf") + ":\r\n";
          switch (iExportResult)
          {
            case 2:
              strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_File", "Die Datei kann nicht erstellt werden. Eventuell wird sie bereits von einem anderen Prozess bearbeitet");
              break;
            // Codes 4 and 8 also try to delete the partly written file, and a failed deletion is
            // ignored.
            case 4:
              strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Shift", "Die Abspielgeschwindigkeit ist 0.");
              try
              {
                oVideoFileInfo.Delete();
              }
              catch
              {
              }
              break;
            case 8:
              strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Format", "Die Bildgröße wird nicht vom gewählten Codec unterstützt.\r\nWählen Sie eine feste Größe (z.B. 640x480) und versuchen Sie es erneut");
              try
              {
                oVideoFileInfo.Delete();
              }
              catch
              {
              }
              break;
            // Codes 3, 5, 6 and other values show only the generic header line.
            case 3:
              break;
          }

          // The error box is shown even when SilentMode is set.
          MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
      }

      Trace.WriteLine("Export Record finished");
      return iExportResult;
    }

    #region worker thread
    /// <summary>
    /// Worker for the AVI export. The first pass walks the time range for each selected device to
    /// find the largest image size and the number of data lines, and stacks the devices vertically.
    /// The second pass draws each frame into a buffer, optionally adds a title bar, scales the
    /// frame to a fixed output size if one is chosen, and appends it to the AVI stream. Every exit
    /// stores its code in ProcessResult.
    /// </summary>
    public object Export_Worker_AVI(IProgressCallback itfProgressCallback, object oProcessData)
    {
      // Code 0 is published at once, so a progress window that reads the result early sees a
      // defined value.
      object oResult = (object)0;
      // The time cursor is saved here and restored in the outer finally block, because both passes
      // move m_oTime_ExportCurrent.
      DateTime oTime_ExportCurrent_Saved = m_oTime_ExportCurrent;
      if (itfProgressCallback != null)
        itfProgressCallback.ProcessResult = oResult;

      // One counter serves both passes. Every 101 iterations the thread sleeps 5 ms to give other
      // threads time.
      int iDelayCounter = 0;

      try
      {

        // A missing, disposed or empty recording ends the worker with 3 before any file is
        // created.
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

        // test wich codec export is asked for
        if (!(m_iExportVideo_Format >= 0 && m_iExportVideo_Format < m_oaCodecProperties.Count))
        {
          // A codec index outside m_oaCodecProperties ends the worker with 2.
          oResult = 2;

          if (itfProgressCallback != null)
            itfProgressCallback.ProcessResult = oResult;

          return oResult;
        }

        uint uiDisplayType_Time = 0;

        // The enum is mapped to the numbers 0 to 4 that ExportData_Draw takes. Any other value
        // leaves 0.
        switch (m_eDisplayType_Time)
        {
          case Time_RangePosition_Ctrl.eDisplayType_Time.Absolute:
            uiDisplayType_Time = 0;
            break;
          case Time_RangePosition_Ctrl.eDisplayType_Time.Timestamp:
            uiDisplayType_Time = 1;
            break;
          case Time_RangePosition_Ctrl.eDisplayType_Time.Duration:
            uiDisplayType_Time = 2;
            break;
          case Time_RangePosition_Ctrl.eDisplayType_Time.Remaining:
            uiDisplayType_Time = 3;
            break;
          case Time_RangePosition_Ctrl.eDisplayType_Time.Downtime:
            uiDisplayType_Time = 4;
            break;
        }
        int iExportImage_Max_Width = 0, iExportImage_Max_Height = 0, iExportImage_Max_Data = 0;
        Size oExportVideo_WholeSize = new Size(0, 0), oExportVideoFrame_Size = new Size(0, 0);

        int iExportVideo_StartY_Delta = 0;
        TimeSpan oTS_ExportVideo_FrameTimeDelta = new TimeSpan(0);

        // Frames of video per second of recording. For example, 25 fps at speed 100 gives 0.25.
        // Backwards export makes it negative.
        double dExportAfterFrameTimeShift = Math.Abs(this.ExportAVIFrameRate / ExportVideo_Speed);
        if (ExportVideo_Speed_Backwards == true)
          dExportAfterFrameTimeShift *= -1;
        // The speed shown in the title bar, for example "    (100.000)", with the decimal
        // separator of the current culture.
        string strSpeed = string.Format("    ({0:f3})", ExportVideo_Speed);
        // calculate the ms difference between two export frames. Needed for FPS rate.
        oTS_ExportVideo_FrameTimeDelta = new TimeSpan(0);
        // Ticks per frame are 1E+07 / shift. A shift of 0.25 gives 4E+07 ticks, which is 4 s. A
        // speed of 0 gives an infinite shift and therefore a delta of 0.
        if (dExportAfterFrameTimeShift != 0)
        {
          oTS_ExportVideo_FrameTimeDelta = new TimeSpan((long)(1E+07 / dExportAfterFrameTimeShift));
        }

        // The length of the range. It sets the progress bar range in both directions.
        TimeSpan oTS_ExportVideo = m_oTime_ExportEnd - m_oTime_ExportBeginn;

        bool bBackwardsExport = false;
        // The sign of the delta picks the direction. A delta of 0 stays forward and produces a
        // single frame.
        if (oTS_ExportVideo_FrameTimeDelta.Ticks > 0)
        {
          bBackwardsExport = false;
        }
        else if (oTS_ExportVideo_FrameTimeDelta.Ticks < 0)
        {
          bBackwardsExport = true;
          oTS_ExportVideo = (m_oTime_ExportEnd - m_oTime_ExportBeginn);
        }


        #region determine calculate the max width and height of all record views and max sum of arrayEntryCount
        // First pass: measures the largest image and the number of data lines for each device, and
        // assigns each device its vertical start.
        int iSingleSequenzListCount = MultiSequenz.SingleSequenzList.Count;
        for (int i = 0; i < iSingleSequenzListCount; i++)
        {
          // take the selected sequenz only
          if (-1 < m_iDisplayType_Device
            && m_iDisplayType_Device != i)
            continue;

          // This check is repeated on each pass because the recording can be disposed while the
          // worker runs.
          if (MultiSequenz == null || MultiSequenz.IsDisposed || MultiSequenz.SingleSequenzList == null)
            continue;

          string strInfoText = PlugInModule.Translate("Play_ManagerCtrl.DlgText1", "Analysiere Bild: {0} von {1}");

          // Each device is scanned from the end where the export starts: the start marker forward,
          // or the end marker backwards.
          if (!bBackwardsExport)
            m_oTime_ExportCurrent = m_oTime_ExportBeginn;
          else
            m_oTime_ExportCurrent = m_oTime_ExportEnd;

          if (itfProgressCallback != null)
          {
            // The progress unit is 1000 ticks, which is 100 µs. A 10 s range therefore gives a
            // range of 0..100000.
            itfProgressCallback.SetRange(0, (int)(oTS_ExportVideo.Ticks / (long)1000));
            itfProgressCallback.StepTo(0);
          }

          // The maximums are reset for each device, because each device gets its own row height.
          iExportImage_Max_Width = 0;
          iExportImage_Max_Height = 0;
          iExportImage_Max_Data = 0;

          SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
          if (oRecordSequenz != null)
          {
            // calculate the max with
            ISequenzData_Image oRecordData = null;
            ISequenzData_Image oPreviousRecordData = null;
            // The body runs at least once, so even a range with no frames is probed at its start
            // time.
            do
            {
              iDelayCounter++;
              if (iDelayCounter > 100)
              {
                iDelayCounter = 0;
                Thread.Sleep(5);
              }
              if (itfProgressCallback != null)
              {
                // A cancel request ends the worker with 1. The finally block still restores the
                // cursor and calls End.
                if (itfProgressCallback.IsAborting)
                {
                  oResult = 1;

                  if (itfProgressCallback != null)
                    itfProgressCallback.ProcessResult = oResult;

                  return oResult;
                }
              }
              String strDateTime = FormatDateTime(m_oTime_ExportCurrent, this.m_eDisplayType_Time);
              if (itfProgressCallback != null)
              {
                // The progress text shows the formatted time and the device name.
                itfProgressCallback.SetInfoText(string.Format(strInfoText, strDateTime, oRecordSequenz.Device.DeviceName));
                if (!bBackwardsExport)
                  itfProgressCallback.StepTo((int)((m_oTime_ExportCurrent.Ticks - m_oTime_ExportBeginn.Ticks) / (long)1000));
                else
                  itfProgressCallback.StepTo((int)((m_oTime_ExportEnd.Ticks - m_oTime_ExportCurrent.Ticks) / (long)1000));
              }
              // The data list is locked while it is read and its export positions are set.
              lock (oRecordSequenz.SequenzDataList.SyncRoot)
              {

                // Consecutive times can map to the same stored frame, and oPreviousRecordData
                // skips measuring that frame again.
                oRecordData = oRecordSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                if (oRecordData != null && oPreviousRecordData != oRecordData)
                {
                  try
                  {

                    oPreviousRecordData = oRecordData;

                    // Calculate width of export data
                    int iSumWitdth = 0;

                    // Data lines are counted in units of 20 px rows. With device name and time
                    // status shown, a frame needs 2 + 9 = 11 lines, which is 220 px.
                    if ((m_iExportVideoData_Style & 1) == 1)
                      iSumWitdth += 2;
                    // Time status, IO variables and parameters are only counted for frames that
                    // implement ISequenzData_V0101.
                    if (oRecordData is ISequenzData_V0101)
                    {
                      if ((m_iExportVideoData_Style & 2) == 2)
                      {
                        iSumWitdth += 9;
                      }
                      if ((m_iExportVideoData_Style & 4) == 4)
                      {
                        ISequenzData_IO oRecordData_IO = oRecordData as ISequenzData_IO;
                        if (oRecordData_IO != null)
                          iSumWitdth += oRecordData_IO.IOList.Count;
                      }
                      if ((m_iExportVideoData_Style & 8) == 8)
                      {
                        iSumWitdth += 5;
                      }
                    }

                    if (iExportImage_Max_Data < iSumWitdth)
                      iExportImage_Max_Data = iSumWitdth;


                    // Width and height are maximized separately, so the reserved area can be wider
                    // and taller than any single image.
                    Size oRecordSize = oRecordData.Image.Size;
                    if (iExportImage_Max_Height < oRecordSize.Height)
                      iExportImage_Max_Height = oRecordSize.Height;
                    if (iExportImage_Max_Width < oRecordSize.Width)
                      iExportImage_Max_Width = oRecordSize.Width;


                    // Image and data start at the current row top. The second pass adds the title
                    // bar height and moves the data to the right of the image.
                    oRecordData.SequenzDataList.ExportImage_Pos = new Point(0, iExportVideo_StartY_Delta);
                    oRecordData.SequenzDataList.ExportData_Pos = new Point(0, iExportVideo_StartY_Delta);
                  }
                  catch (Exception eGetSequenzData)
                  {
                    // A failing frame is traced and skipped, and the scan continues with the next
                    // time step.
                    Trace.WriteLine(eGetSequenzData.ToString());
                  }
                }
              }
              // A negative delta moves the cursor down until it falls below the start marker,
              // which ends the loop like the forward case.
              if (oTS_ExportVideo_FrameTimeDelta.Ticks != 0)
                m_oTime_ExportCurrent += oTS_ExportVideo_FrameTimeDelta;
              else
                m_oTime_ExportCurrent = DateTime.MaxValue;
              // a time delta of 0 would otherwise result in an endless loop
            } while (m_oTime_ExportCurrent >= m_oTime_ExportBeginn && m_oTime_ExportCurrent <= m_oTime_ExportEnd);

            // The largest image size is stored on the list. The second pass uses it to place the
            // data column after the image.
            lock (oRecordSequenz.SequenzDataList.SyncRoot)
            {
              oRecordSequenz.SequenzDataList.ExportImage_Size = new Size(iExportImage_Max_Width, iExportImage_Max_Height);
            }

            // The row height is the larger of the image height and lines × 20. For example, a 480
            // px image with 11 lines (220 px) takes 480 px, and the next device starts 480 px
            // lower.
            if (iExportImage_Max_Height > (iExportImage_Max_Data * 20))
            {
              oExportVideoFrame_Size.Height += iExportImage_Max_Height;
              iExportVideo_StartY_Delta += iExportImage_Max_Height;
            }
            else
            {
              oExportVideoFrame_Size.Height += iExportImage_Max_Data * 20;
              iExportVideo_StartY_Delta += iExportImage_Max_Data * 20;
            }
            // A 250 px data column is added when any data lines are shown. A 640 px image then
            // needs 890 px of width.
            if (iExportImage_Max_Data > 0)
              iExportImage_Max_Width += 250;
            // The frame width is the widest row over all selected devices.
            if (iExportImage_Max_Width > oExportVideoFrame_Size.Width)
              oExportVideoFrame_Size.Width = iExportImage_Max_Width;
          }
        }
        #endregion

        // If no selected device had a frame, this size stays 0 × 0 and the worker returns 5.
        oExportVideo_WholeSize = oExportVideoFrame_Size;

        // The title font is 1/35 of the frame height, clamped to 7..15. A 960 px frame gives 27,
        // which becomes 15.
        int iFontSizeTitle = oExportVideo_WholeSize.Height / 35;
        if (iFontSizeTitle > 15)
          iFontSizeTitle = 15;
        else if (iFontSizeTitle < 7)
          iFontSizeTitle = 7;

        if (oExportVideo_WholeSize.Width > 0 && oExportVideo_WholeSize.Height > 0)
        {
          Cursor oCurrentCursor = System.Windows.Forms.Cursor.Current;
          System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
          Bitmap oBitmapBuffer = null;
          Graphics oGraphics = null, oGraphicsBuffer = null;
          Bitmap oBitmap_Out = null;
          // A temporary rectangle, replaced once the buffer size is known.
          Rectangle oBitmapTrans = new Rectangle(0, 0, 640, 480);
          // Calculate Font size of data lines
          int iFontSizeLine = oExportVideo_WholeSize.Height / 25;
          // The line font is 1/25 of the height, clamped to 8..20. For example, 960 px gives 38,
          // which becomes 20.
          if (iFontSizeLine > 20)
            iFontSizeLine = 20;
          else if (iFontSizeLine < 8)
            iFontSizeLine = 8;
          // Calculate the area of the title bar
          int iTitle_Y_Delta = 0;
          // The title bar takes two text lines with margins: 5 + line + 5 + line + 10. A line font
          // of 20 gives 60 px, which is added to the frame height.
          if ((m_iExportVideoTitle_Style & 1) == 1)
          {
            iTitle_Y_Delta = 5 + iFontSizeLine + 5 + iFontSizeLine + 10;
            oExportVideo_WholeSize.Height += iTitle_Y_Delta;
          }

          // Moves every device below the title bar, and places the data column 10 px to the right
          // of that device's largest image.
          for (int i = 0; i < iSingleSequenzListCount; i++)
          {
            // take the selected sequenz only
            if (-1 < m_iDisplayType_Device
              && m_iDisplayType_Device != i)
              continue;

            if (MultiSequenz == null || MultiSequenz.IsDisposed || MultiSequenz.SingleSequenzList == null)
              continue;

            SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
            if (oRecordSequenz != null)
            {
              // Each list receives the data-style flags, so its frames know which data items to
              // draw.
              oRecordSequenz.SequenzDataList.ExportData_Style = m_iExportVideoData_Style;
              oRecordSequenz.SequenzDataList.ExportImage_Pos = new Point(oRecordSequenz.SequenzDataList.ExportImage_Pos.X, oRecordSequenz.SequenzDataList.ExportImage_Pos.Y + iTitle_Y_Delta);
              oRecordSequenz.SequenzDataList.ExportData_Pos = new Point(oRecordSequenz.SequenzDataList.ExportData_Pos.X + oRecordSequenz.SequenzDataList.ExportImage_Size.Width + 10, oRecordSequenz.SequenzDataList.ExportData_Pos.Y + iTitle_Y_Delta);
            }
          }

          AviManager oAviManager = null;
          VideoStream oVideoStream = null;

          // The frame is widened to at least 15 × the line font. For example, a font of 8 gives a
          // minimum of 120 px, so the title text has room.
          if (oExportVideo_WholeSize.Width < (iFontSizeLine * 15))
            oExportVideo_WholeSize.Width = (iFontSizeLine * 15);
          Size oSize_OutVideo = oExportVideo_WholeSize;
          // Any other value keeps the computed size, the same as 0.
          switch (m_iExportVideo_ImageSize)
          {
            case 0:
              oSize_OutVideo = oExportVideo_WholeSize;
              break;
            case 1:
              oSize_OutVideo = new Size(320, 240);
              break;
            case 2:
              oSize_OutVideo = new Size(640, 480);
              break;
            case 3:
              oSize_OutVideo = new Size(800, 600);
              break;
            case 4:
              oSize_OutVideo = new Size(1024, 768);
              break;
            case 5:
              oSize_OutVideo = new Size(1280, 960);
              break;
          }

          try
          {
            // Every frame is first drawn at full layout size into this 24-bit buffer.
            oBitmapBuffer = new Bitmap(oExportVideo_WholeSize.Width, oExportVideo_WholeSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            oBitmapTrans = new Rectangle(new Point(0, 0), oExportVideo_WholeSize);

            oBitmap_Out = new Bitmap(oSize_OutVideo.Width, oSize_OutVideo.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // With a fixed output size, the layout is scaled by the smaller of the two ratios and
            // centered. For example, 800x480 into 640x480 gives ratios of 0.8 and 1.0, so it is
            // drawn at 640x384 with Y = 48.
            if (m_iExportVideo_ImageSize > 0)
            {
              double dWidthRatio = ((double)oSize_OutVideo.Width) / ((double)oExportVideo_WholeSize.Width);
              double dHeightRatio = ((double)oSize_OutVideo.Height) / ((double)oExportVideo_WholeSize.Height);
              double dBestRatio = 1.0;
              if (dWidthRatio < dHeightRatio)
                dBestRatio = dWidthRatio;
              else
                dBestRatio = dHeightRatio;
              oBitmapTrans.Width = (int)((double)oBitmapTrans.Width * dBestRatio);
              oBitmapTrans.Height = (int)((double)oBitmapTrans.Height * dBestRatio);
              oBitmapTrans.X = (oSize_OutVideo.Width - oBitmapTrans.Width) / 2;
              oBitmapTrans.Y = (oSize_OutVideo.Height - oBitmapTrans.Height) / 2;
            }

            // Both fonts use this form's font family. Data text is drawn with the title font, and
            // title bar text with the line font.
            System.Drawing.Font oFont = new System.Drawing.Font(this.Font.FontFamily, iFontSizeLine);
            System.Drawing.Font oFontTitle = new System.Drawing.Font(this.Font.FontFamily, iFontSizeTitle);
            if (oFont == null || oFontTitle == null)
            {
              oResult = 6;

              if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;

              return oResult;
            }

            Color oTextColor = Color.Black;
            SolidBrush oTextBrush = new SolidBrush(oTextColor);
            // Light grey (204,204,204) is the background behind the images and data, and fills the
            // margins of scaled frames.
            Color oTableColor = Color.FromArgb(204, 204, 204);
            SolidBrush oTableBrush = new SolidBrush(oTableColor);

            // This creates the AVI file at the path built by Export_Video. An existing file has
            // already been deleted or approved there.
            oAviManager = new AviManager(m_strExportVideoFileName_Temp, false);
            if (oAviManager == null)
            {
              oResult = 6;

              if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;

              return oResult;
            }

            // Index 0 adds an uncompressed stream. Other indexes build AVICOMPRESSOPTIONS from the
            // codec's fccType and fccHandler.
            if (m_iExportVideo_Format == 0)
              oVideoStream = oAviManager.AddVideoStream(false, this.ExportAVIFrameRate, oBitmap_Out);
            else
            {
              Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties oCodecProperties = m_oaCodecProperties[m_iExportVideo_Format] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.CodecProperties;
              if (oCodecProperties != null)
              {
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.AVICOMPRESSOPTIONS oAVICompressOptions = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile.Avi.AVICOMPRESSOPTIONS();
                oAVICompressOptions.fccType = oCodecProperties.CodecInfo.fccType;
                oAVICompressOptions.fccHandler = oCodecProperties.CodecInfo.fccHandler;
                oAVICompressOptions.dwFlags = 0;
                oAVICompressOptions.dwKeyFrameEvery = 0;
                oAVICompressOptions.dwInterleaveEvery = 0;
                oAVICompressOptions.dwBytesPerSecond = 0;
                // The trackbar value 0..10000 is passed as the codec quality. All other options
                // stay zero or null.
                oAVICompressOptions.dwQuality = (uint)m_iExportVideo_Quality;
                oAVICompressOptions.lpFormat = IntPtr.Zero;
                oAVICompressOptions.cbFormat = 0;
                oAVICompressOptions.lpParms = IntPtr.Zero;
                oAVICompressOptions.cbParms = 0;

                oVideoStream = oAviManager.AddVideoStream(oAVICompressOptions, this.ExportAVIFrameRate, oBitmap_Out);
              }
              else
                oVideoStream = oAviManager.AddVideoStream(true, this.ExportAVIFrameRate, oBitmap_Out);
            }

            // A missing stream ends the worker with 6, and the finally block disposes the
            // AviManager.
            if (oVideoStream == null)
            {
              oResult = 6;

              if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;

              return oResult;
            }

            // This Graphics object draws on the full-size buffer, in pixel units at scale 1, so
            // that the layout coordinates match pixels.
            oGraphicsBuffer = Graphics.FromImage(oBitmapBuffer);
            if (oGraphicsBuffer == null)
            {
              oResult = 6;

              if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;

              return oResult;
            }
            oGraphicsBuffer.PageUnit = GraphicsUnit.Pixel;
            oGraphicsBuffer.PageScale = 1.0f;

            // A second Graphics object, for the output bitmap. It is only drawn on when a fixed
            // size is chosen.
            oGraphics = Graphics.FromImage(oBitmap_Out);
            if (oGraphics == null)
            {
              oResult = 6;

              if (itfProgressCallback != null)
                itfProgressCallback.ProcessResult = oResult;

              return oResult;
            }
            oGraphics.PageUnit = GraphicsUnit.Pixel;
            oGraphics.PageScale = 1.0f;

            // Second pass: the cursor starts again at the same end as in the first pass, so both
            // passes visit the same times.
            if (!bBackwardsExport)
              m_oTime_ExportCurrent = m_oTime_ExportBeginn;
            else
              m_oTime_ExportCurrent = m_oTime_ExportEnd;

            if (itfProgressCallback != null)
              itfProgressCallback.StepTo(0);
            string strInfoText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");
            string strActiveRecordName = MultiSequenz.MultiSequenzName;
            // The logo text is drawn at the right of the title bar only when it fits. For example,
            // at a width of 640 with a 200 px name and a 150 px logo, 640 - 200 - 40 - 150 = 250 >
            // 0, so the logo is drawn at x = 480.
            bool bShiftRecordName = false;
            int iShiftRecordName = 0;
            string strLogoName = "Zallevia SBO..-M";
            if ((m_iExportVideoTitle_Style & 1) == 1)
            {
              if ((oExportVideo_WholeSize.Width - (int)oGraphicsBuffer.MeasureString(strActiveRecordName, oFont).Width - 40 - (int)oGraphicsBuffer.MeasureString(strLogoName, oFont).Width) > 0)
              {
                bShiftRecordName = true;
                iShiftRecordName = oExportVideo_WholeSize.Width - (int)oGraphicsBuffer.MeasureString(strLogoName, oFont).Width - 10;
              }
            }
            // Each pass of this loop writes exactly one video frame.
            do
            {
              #region Locking section
              iDelayCounter++;
              if (iDelayCounter > 100)
              {
                iDelayCounter = 0;
                Thread.Sleep(5);
              }
              if (itfProgressCallback != null)
              {
                // On cancel, the Graphics objects and the AviManager are released here.
                // oAviManager is set to null so the finally block does not dispose it again.
                if (itfProgressCallback.IsAborting)
                {
                  if (oGraphicsBuffer != null)
                  {
                    oGraphicsBuffer.Dispose();
                    oGraphicsBuffer = null;
                  }
                  if (oGraphics != null)
                  {
                    oGraphics.Dispose();
                    oGraphics = null;
                  }
                  oAviManager.Dispose();
                  oAviManager = null;

                  oResult = 1;

                  if (itfProgressCallback != null)
                    itfProgressCallback.ProcessResult = oResult;

                  return oResult;
                }
              }
              #endregion

              String strDateTime = FormatDateTime(m_oTime_ExportCurrent, this.m_eDisplayType_Time);
              if (itfProgressCallback != null)
              {
                itfProgressCallback.SetInfoText(string.Format(strInfoText, strDateTime, this.m_strExportVideoFileName_Temp));
                if (!bBackwardsExport)
                  itfProgressCallback.StepTo((int)((m_oTime_ExportCurrent.Ticks - m_oTime_ExportBeginn.Ticks) / (long)1000));
                else
                  itfProgressCallback.StepTo((int)((m_oTime_ExportEnd.Ticks - m_oTime_ExportCurrent.Ticks) / (long)1000));
              }

              // The whole buffer is cleared each frame, so devices with no frame at this time show
              // background and not the previous frame.
              oGraphicsBuffer.Clear(oTableColor);

              for (int i = 0; i < iSingleSequenzListCount; i++)
              {
                // take the selected sequenz only
                if (-1 < m_iDisplayType_Device
                  && m_iDisplayType_Device != i)
                  continue;


                if (MultiSequenz != null && !MultiSequenz.IsDisposed && MultiSequenz.SingleSequenzList != null)
                {
                  SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
                  if (oRecordSequenz != null)
                  {
                    lock (oRecordSequenz.SequenzDataList.SyncRoot)
                    {
                      // Each device draws the stored frame for the current time at the positions
                      // the first pass assigned.
                      ISequenzData_Image oRecordData = oRecordSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
                      if (oRecordData != null)
                      {
                        try
                        {
                          oRecordData.ExportImage_Draw(oGraphicsBuffer);

                          // V0101 frames also receive the start, the marker and the time display
                          // type for their data column. Older frames get only the font.
                          ISequenzData_V0101 oRecordData_V0101 = oRecordData as ISequenzData_V0101;
                          if (oRecordData_V0101 != null)
                            oRecordData_V0101.ExportData_Draw(oGraphicsBuffer, oFontTitle, m_oTime_ExportBeginn, m_oTime_Marker, uiDisplayType_Time);
                          else
                            oRecordData.ExportData_Draw(oGraphicsBuffer, oFontTitle);

                        }
                        catch (Exception eGetSequenzData)
                        {
                          // A drawing error is traced and both Graphics objects are disposed.
                          Trace.WriteLine(eGetSequenzData.ToString());

                          if (oGraphicsBuffer != null)
                          {
                            oGraphicsBuffer.Dispose();
                            oGraphicsBuffer = null;
                          }
                          if (oGraphics != null)
                          {
                            oGraphics.Dispose();
                            oGraphics = null;
                          }
                        }
                      }
                    }
                  }
                }
              }
              if ((m_iExportVideoTitle_Style & 1) == 1)
              {
                oGraphicsBuffer.DrawString(strActiveRecordName, oFont, oTextBrush, 10, 5);
                oGraphicsBuffer.DrawString(strDateTime + strSpeed, oFont, oTextBrush, 10, 10 + iFontSizeLine);

                if (bShiftRecordName)
                  oGraphicsBuffer.DrawString(strLogoName, oFont, oTextBrush, iShiftRecordName, 5);
              }
              // At layout size the buffer is appended directly. Otherwise it is drawn scaled into
              // oBitmapTrans on a grey output bitmap.
              if (m_iExportVideo_ImageSize == 0)
                oVideoStream.AddFrame(oBitmapBuffer);
              else
              {
                oGraphics.Clear(oTableColor);

                oGraphics.DrawImage(oBitmapBuffer, oBitmapTrans);

                oVideoStream.AddFrame(oBitmap_Out);
              }


              if (oTS_ExportVideo_FrameTimeDelta.Ticks != 0)
                m_oTime_ExportCurrent += oTS_ExportVideo_FrameTimeDelta;
              else
                m_oTime_ExportCurrent = DateTime.MaxValue;

            } while (m_oTime_ExportCurrent >= m_oTime_ExportBeginn && m_oTime_ExportCurrent <= m_oTime_ExportEnd);

            // Code 0 is reached only after every frame in the range has been appended.
            oResult = 0;

            if (itfProgressCallback != null)
              itfProgressCallback.ProcessResult = oResult;
          }
          catch (AviFormatException oAviFormatException)
          {
            // AviFormatException maps to 8. Export_Video then reports that the codec does not
            // support the image size, and deletes the file.
            Trace.WriteLine("AVI Format Exception in: " + oAviFormatException.ToString());

            if (oGraphicsBuffer != null)
            {
              oGraphicsBuffer.Dispose();
              oGraphicsBuffer = null;
            }
            if (oGraphics != null)
            {
              oGraphics.Dispose();
              oGraphics = null;
            }

            oResult = 8;

            if (itfProgressCallback != null)
              itfProgressCallback.ProcessResult = oResult;
          }
          catch (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviWriter.AviException oAviWriterException)
          {
            // AviException maps to 2, which Export_Video reports as a file that cannot be created.
            Trace.WriteLine("AVI Exception in: " + oAviWriterException.ToString());

            if (oGraphicsBuffer != null)
            {
              oGraphicsBuffer.Dispose();
              oGraphicsBuffer = null;
            }
            if (oGraphics != null)
            {
              oGraphics.Dispose();
              oGraphics = null;
            }

            oResult = 2;

            if (itfProgressCallback != null)
              itfProgressCallback.ProcessResult = oResult;
          }
          catch (Exception eAviException)
          {
            // Any other exception during AVI writing also maps to 2.
            Trace.WriteLine("AVI Exception in: " + eAviException.ToString());

            if (oGraphicsBuffer != null)
            {
              oGraphicsBuffer.Dispose();
              oGraphicsBuffer = null;
            }
            if (oGraphics != null)
            {
              oGraphics.Dispose();
              oGraphics = null;
            }

            oResult = 2;

            if (itfProgressCallback != null)
              itfProgressCallback.ProcessResult = oResult;
          }
          finally
          {
            // This finally block always closes the AVI file and restores the cursor, including on
            // early returns from the try block.
            if (oAviManager != null)
              oAviManager.Dispose();
            oAviManager = null;

            System.Windows.Forms.Cursor.Current = oCurrentCursor;
          }
          // Releases the Graphics objects after a normal end. The error paths have already set
          // them to null.
          if (oGraphicsBuffer != null)
          {
            oGraphicsBuffer.Dispose();
            oGraphicsBuffer = null;
          }
          if (oGraphics != null)
          {
            oGraphics.Dispose();
            oGraphics = null;
          }
        }
        else
        {
          // Code 5 means the layout was empty, so no file was written.
          oResult = 5;

          if (itfProgressCallback != null)
            itfProgressCallback.ProcessResult = oResult;
        }
      }
      catch (ThreadAbortException eThreadAbortException)
      {
        // A ThreadAbortException becomes 6. ResetAbort cancels the abort so the finally block and
        // the return run normally.
        oResult = 6;

        if (itfProgressCallback != null)
          itfProgressCallback.ProcessResult = oResult;

        Trace.WriteLine("ExportWorker: ThreadAbortException");
        Thread.ResetAbort();
      }
      catch (ThreadInterruptedException eThreadInterruptedException)
      {
        oResult = 6;

        if (itfProgressCallback != null)
          itfProgressCallback.ProcessResult = oResult;

        Trace.WriteLine("ExportWorker: ThreadInterruptedException");
      }
      finally
      {
        // The saved cursor is put back so the dialog's current position is unchanged. End is then
        // called on the progress callback.
        m_oTime_ExportCurrent = oTime_ExportCurrent_Saved;
        if (itfProgressCallback != null)
        {

          itfProgressCallback.End();
        }
      }

      return oResult;
    }
    #endregion

    /// <summary>
    /// The folder the images are saved into. The file name is joined to it with a backslash.
    /// </summary>
    public string ExportImagesPath
    {
      get { return m_strExportImagesPath; }
      set { m_strExportImagesPath = value; }
    }

    public string ExportImagesName
    {
      get { return m_strExportImagesName; }
      set { m_strExportImagesName = value; }
    }

    /// <summary>
    /// True exports every image in the range, and false exports only the image at
    /// m_oTime_ExportCurrent for each device.
    /// </summary>
    public bool ExportImagesAll
    {
      get { return m_bExportImagesAll; }
      set { m_bExportImagesAll = value; }
    }

    public int ExportImages_Format
    {
      get { return m_iExportImages_Format; }
      set { m_iExportImages_Format = value; }
    }

    /// <summary>
    /// Copies the image fields into the radio buttons, text boxes and format combo box. The radio
    /// and browse handlers call it after each change.
    /// </summary>
    private void UpdateExportImagesControls()
    {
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

      m_oTbExportImages_Path.Text = m_strExportImagesPath;
      m_oTbExportImages_Name.Text = m_strExportImagesName;
      // The stored format index is used directly as SelectedIndex, so it must lie within the five
      // entries added in Load.
      m_oCmbBExportImages_Format.SelectedIndex = m_iExportImages_Format;
    }

    /// <summary>
    /// Selecting one radio button unchecks the other. Both handlers then run, and each sets the
    /// same value.
    /// </summary>
    private void m_oBtnExportImages_All_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oBtnExportImages_All.Checked)
        m_bExportImagesAll = true;
      else
        m_bExportImagesAll = false;

      UpdateExportImagesControls();
    }

    private void m_oBtnExportImages_Current_CheckedChanged(object sender, System.EventArgs e)
    {
      if (m_oBtnExportImages_Current.Checked)
        m_bExportImagesAll = false;
      else
        m_bExportImagesAll = true;

      UpdateExportImagesControls();
    }

    /// <summary>
    /// Lets the user choose the image folder. On Cancel the path is kept, and the path box is
    /// refreshed either way.
    /// </summary>
    private void m_oBtnExportImages_Path_Browse_Click(object sender, System.EventArgs e)
    {
      // Use the dialog to get the desired path.
      FolderBrowserDialog dbrowser = new FolderBrowserDialog();
      dbrowser.Description = "Select the directory that you want to use as the default.";
      dbrowser.SelectedPath = m_strExportImagesPath;
      dbrowser.ShowNewFolderButton = true;
      if (dbrowser.ShowDialog()==DialogResult.OK)
        m_strExportImagesPath = dbrowser.SelectedPath;

      UpdateExportImagesControls();
    }

    /// <summary>
    /// Keeps the name pattern, which can contain tokens such as %R, %I, %N, %D, %T and %C, equal to
    /// the text box.
    /// </summary>
    private void m_oTbExportImages_Name_TextChanged(object sender, System.EventArgs e)
    {
      m_strExportImagesName = m_oTbExportImages_Name.Text;
    }

    private void m_oBtnExportImages_Click(object sender, System.EventArgs e)
    {
      Export_Images();
    }

    /// <summary>
    /// The index selects the extension and the ImageFormat in Export_Worker_Images.
    /// </summary>
    private void m_oCmbBExportImages_Format_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      m_iExportImages_Format = m_oCmbBExportImages_Format.SelectedIndex;
    }

    /// <summary>
    /// Runs Export_Worker_Images in a progress window and returns its code. Unlike the video
    /// export, it does not check for existing files, so saved images replace files of the same
    /// name.
    /// </summary>
    public int Export_Images()
    {
      ProgressWindow oProgressWindow = new ProgressWindow((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)m_oPlugInModule, (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider)m_oPlugInModule);
      oProgressWindow.Text = PlugInModule.Translate("Play_ManagerCtrl.DlgTitle1", "Export");
      oProgressWindow.StartThread_DoWork(new DelegateProgressWindowThread(Export_Worker_Images), ThreadPriority.Normal, "Export_Worker_JPEGs");
      int iProcessResult = (int)(oProgressWindow.ProcessResult);

      // Only codes 2 and 4 add a specific reason to the message. Code 3 shows only the header.
      if (iProcessResult > 1)
      {
        string strMessage = PlugInModule.Translate("Play_ManagerCtrl.ExportError", "Beim Exportieren trat ein Fehler auf") + ":\r\n";
        switch (iProcessResult)
        {
          case 2:
            strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_File", "Die Datei kann nicht erstellt werden. Eventuell wird sie bereits von einem anderen Prozess bearbeitet");
            break;
          case 4:
            strMessage += PlugInModule.Translate("Play_ManagerCtrl.ExportError_Shift", "Die Abspielgeschwindigkeit ist 0.");
            break;
        }

        MessageBox.Show(strMessage, PlugInModule.Translate("DialogTitle.Error", "Fehler"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }

      Trace.WriteLine("Export Record finished");
      return (iProcessResult);
    }

    #region worker thread
    /// <summary>
    /// Worker for the image export. In "all" mode it first counts the images in the range for the
    /// progress bar, then saves each one. Otherwise it saves the image at the current time for each
    /// selected device. A failed save sets 2 and the export goes on with the next image.
    /// </summary>
    public object Export_Worker_Images(IProgressCallback itfProgressCallback, object oProcessData)
    {
      object oResult = (object)0;
      if (itfProgressCallback != null)
        itfProgressCallback.ProcessResult = oResult;

      // The wait cursor is restored in the finally block.
      Cursor cCurrent = Cursor.Current;
      System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

      try
      {
        // A missing, disposed or empty recording ends the worker with 3.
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

        // The extension and the encoder are chosen together. Any unknown index keeps JPEG.
        string strFileExt = ".jpg";
        System.Drawing.Imaging.ImageFormat oImageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
        switch (m_iExportImages_Format)
        {
          case 0:
            strFileExt = ".jpg";
            oImageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
            break;
          case 1:
            strFileExt = ".bmp";
            oImageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
            break;
          case 2:
            strFileExt = ".gif";
            oImageFormat = System.Drawing.Imaging.ImageFormat.Gif;
            break;
          case 3:
            strFileExt = ".png";
            oImageFormat = System.Drawing.Imaging.ImageFormat.Png;
            break;
          case 4:
            strFileExt = ".tif";
            oImageFormat = System.Drawing.Imaging.ImageFormat.Tiff;
            break;
        }

        int iSingleSequenzListCount = MultiSequenz.SingleSequenzList.Count;

        int iProgress_Max = 0;

        // "All" mode saves every stored image whose time lies in the range, not one image per time
        // step.
        if (m_bExportImagesAll)
        {
          int iDelayCounter = 0;

          #region calculate max progress
          // The counting pass uses the same device filter and range test as the save pass, so the
          // progress range matches the number of images saved.
          for (int i = 0; i < iSingleSequenzListCount; i++)
          {
            // take the selected sequenz only
            if (-1 < m_iDisplayType_Device
              && m_iDisplayType_Device != i)
              continue;

            iDelayCounter++;
            if (iDelayCounter > 100)
            {
              iDelayCounter = 0;
              Thread.Sleep(5);
            }
            if (itfProgressCallback != null)
            {
              if (itfProgressCallback.IsAborting)
              {
                oResult = 1;

                if (itfProgressCallback != null)
                  itfProgressCallback.ProcessResult = oResult;

                return oResult;
              }
            }

            SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
            if (oRecordSequenz != null)
            {
              // calculate the max with
              ISequenzData_Image oRecordData;
              // The data list stays locked while it is enumerated, so other threads cannot change
              // it during the count.
              lock (oRecordSequenz.SequenzDataList.SyncRoot)
              foreach (ISequenzData oBaseData in oRecordSequenz.SequenzDataList)
              {
                oRecordData = oBaseData as ISequenzData_Image;
                if (oRecordData != null)
                {

                  // Both range ends are inclusive, as in the AVI worker.
                  if (oRecordData.Time >= m_oTime_ExportBeginn
                      && oRecordData.Time <= m_oTime_ExportEnd)
                    iProgress_Max++;
                }
              }
            }
          }
          #endregion

          if (itfProgressCallback != null)
          {
            itfProgressCallback.SetRange(0, iProgress_Max);
            itfProgressCallback.StepTo(0);
          }

          // The counter is reused as the running image number that fills %I.
          iProgress_Max = 0;
          #region save files
          for (int i = 0; i < iSingleSequenzListCount; i++)
          {
            // take the selected sequenz only
            if (-1 < m_iDisplayType_Device
              && m_iDisplayType_Device != i)
              continue;

            string strInfoText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");
            SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
            if (oRecordSequenz != null)
            {
              // calculate the max with
              ISequenzData_Image oRecordData;
              // The lock covers the whole index loop, including each file write for this device.
              lock (oRecordSequenz.SequenzDataList.SyncRoot)
              for (int j = 0; j < oRecordSequenz.SequenzDataList.Count; j++)
              {
                oRecordData = oRecordSequenz.SequenzDataList[j] as ISequenzData_Image;


                // Disposed frames are skipped and are not counted for %I.
                if (oRecordData != null
                    && !oRecordData.IsDisposed())
                {
                  if (oRecordData.Time >= m_oTime_ExportBeginn
                      && oRecordData.Time <= m_oTime_ExportEnd)
                  {
                    iDelayCounter++;
                    if (iDelayCounter > 100)
                    {
                      iDelayCounter = 0;
                      Thread.Sleep(5);
                    }
                    if (itfProgressCallback != null)
                    {
                      if (itfProgressCallback.IsAborting)
                      {
                        oResult = 1;

                        if (itfProgressCallback != null)
                          itfProgressCallback.ProcessResult = oResult;

                        return oResult;
                      }
                    }

                    iProgress_Max++;


                    // The name is built from the pattern: %R is the recording name, %N the device
                    // name, %D and %T the frame's date and time of day, and %C the frame counter.
                    StringBuilder oFileName = new StringBuilder();
                    oFileName.Append(m_strExportImagesName);
                    oFileName.Replace("%R", MultiSequenz.MultiSequenzName);
                    oFileName.Replace("%I", iProgress_Max.ToString("D5"));
                    oFileName.Replace("%N", oRecordSequenz.Device.DeviceName);
                    oFileName.Replace("%D", oRecordData.Time.ToShortDateString());
                    oFileName.Replace("%T", oRecordData.Time.TimeOfDay.ToString());
                    oFileName.Replace("%C", oRecordData.Counter.ToString());
                    // The extension is appended before the character cleanup, and its dot is left
                    // unchanged.
                    oFileName.Append(strFileExt);

                    // Colons become '-' before the invalid-character pass, so "12:30:05" becomes
                    // "12-30-05". In the video name the same colons become '_'.
                    oFileName.Replace(":", "-");

                    // Zeichen im Filenamen killen
                    for (int k = 0; k < System.IO.Path.GetInvalidPathChars().Length; k++)
                      oFileName = oFileName.Replace(System.IO.Path.GetInvalidPathChars()[k], '_');
                    // The characters that are invalid in file names, including the separators,
                    // become '_', so the name stays in the chosen folder.
                    for (int k = 0; k < System.IO.Path.GetInvalidFileNameChars().Length; k++)
                      oFileName = oFileName.Replace(System.IO.Path.GetInvalidFileNameChars()[k], '_');

                    oFileName.Replace('\\', '_');
                    oFileName.Replace('/', '_');
                    oFileName.Replace('*', '_');
                    oFileName.Replace('?', '_');

                    // The folder and the name are joined with a single backslash. A folder that
                    // already ends in a backslash yields a doubled one.
                    string strCompleteFilePath = m_strExportImagesPath + "\\" + oFileName.ToString();

                    if (itfProgressCallback != null)
                    {
                      // The info text shows the running image number and the full target path. The
                      // bar advances by one per image.
                      itfProgressCallback.SetInfoText(string.Format(strInfoText, iProgress_Max.ToString(), strCompleteFilePath));
                      itfProgressCallback.Increment(1);
                    }

                    try
                    {
                      // Image.Save picks the encoder from oImageFormat. A failure is traced and
                      // sets 2, and the loop continues.
                      oRecordData.Image.Save(strCompleteFilePath, oImageFormat);
                    }
                    catch (Exception eImageSave)
                    {
                      Trace.WriteLine("Image Export Save: " + eImageSave.Message);
                      oResult = 2;

                      if (itfProgressCallback != null)
                        itfProgressCallback.ProcessResult = oResult;
                    }
                  }
                }
              }
            }
          }
          #endregion
        }
        else
        {
          // "Current" mode: first counts the selected devices that have an image at the current
          // time, to set the progress range.
          iProgress_Max = 0;
          for (int i = 0; i < iSingleSequenzListCount; i++)
          {
            // take the selected sequenz only
            if (-1 < m_iDisplayType_Device
              && m_iDisplayType_Device != i)
              continue;

            if (itfProgressCallback != null)
            {
              if (itfProgressCallback.IsAborting)
              {
                oResult = 1;

                if (itfProgressCallback != null)
                  itfProgressCallback.ProcessResult = oResult;

                return oResult;
              }
            }

            SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
            if (oRecordSequenz != null)
            {
              // calculate the max with
              ISequenzData_Image oRecordData = null;
              // Looks up the frame that GetSequenzData returns for the current time. No range
              // check applies in this mode.
              oRecordData = oRecordSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;
              if (oRecordData != null)
              {
                iProgress_Max++;
              }
            }

          }

          if (itfProgressCallback != null)
          {
            itfProgressCallback.SetRange(0, iProgress_Max);
            itfProgressCallback.StepTo(0);
          }

          iProgress_Max = 0;
          for (int i = 0; i < iSingleSequenzListCount; i++)
          {
            // take the selected sequenz only
            if (-1 < m_iDisplayType_Device
              && m_iDisplayType_Device != i)
              continue;

            string strInfoText = PlugInModule.Translate("Play_ManagerCtrl.DlgText2", "Exportiere Bild: '{0}'  in Datei: '{1}'");

            SingleSequenz oRecordSequenz = MultiSequenz.SingleSequenzList[i];
            if (oRecordSequenz != null)
            {
              // calculate the max with
              ISequenzData_Image oRecordData = null;
              // The same lookup as in the counting loop. Disposed frames are skipped here but were
              // counted there.
              oRecordData = oRecordSequenz.SequenzDataList.GetSequenzData(m_oTime_ExportCurrent) as ISequenzData_Image;


              if (oRecordData != null
                    && !oRecordData.IsDisposed())
              {
                if (itfProgressCallback != null)
                {
                  if (itfProgressCallback.IsAborting)
                  {
                    oResult = 1;

                    if (itfProgressCallback != null)
                      itfProgressCallback.ProcessResult = oResult;

                    return oResult;
                  }
                }

                iProgress_Max++;


                StringBuilder oFileName = new StringBuilder();
                oFileName.Append(m_strExportImagesName);
                oFileName.Replace("%R", MultiSequenz.MultiSequenzName);
                // The same token replacement and cleanup as in "all" mode, so both modes name
                // files the same way.
                oFileName.Replace("%I", iProgress_Max.ToString("D5"));
                oFileName.Replace("%N", oRecordSequenz.Device.DeviceName);
                oFileName.Replace("%D", oRecordData.Time.ToShortDateString());
                oFileName.Replace("%T", oRecordData.Time.TimeOfDay.ToString());
                oFileName.Replace("%C", oRecordData.Counter.ToString());
                oFileName.Append(strFileExt);

                oFileName.Replace(":", "-");

                // Zeichen im Filenamen killen
                for (int k = 0; k < System.IO.Path.GetInvalidPathChars().Length; k++)
                  oFileName = oFileName.Replace(System.IO.Path.GetInvalidPathChars()[k], '_');
                for (int k = 0; k < System.IO.Path.GetInvalidFileNameChars().Length; k++)
                  oFileName = oFileName.Replace(System.IO.Path.GetInvalidFileNameChars()[k], '_');
                oFileName.Replace('\\', '_');
                oFileName.Replace('/', '_');
                oFileName.Replace('*', '_');
                oFileName.Replace('?', '_');

                string strCompleteFilePath = m_strExportImagesPath + "\\" + oFileName.ToString();

                if (itfProgressCallback != null)
                {
                  itfProgressCallback.SetInfoText(string.Format(strInfoText, iProgress_Max.ToString(), strCompleteFilePath));
                  itfProgressCallback.Increment(1);
                }

                try
                {
                  // A failed save sets 2 but the remaining devices are still exported.
                  oRecordData.Image.Save(strCompleteFilePath, oImageFormat);
                }
                catch (Exception eImageSave)
                {
                  Trace.WriteLine("JPEG Save: " + eImageSave.Message);
                  oResult = 2;

                  if (itfProgressCallback != null)
                    itfProgressCallback.ProcessResult = oResult;
                }
              }
            }
          }
        }
      }
      catch (ThreadAbortException eThreadAbortException)
      {
        // Unlike the AVI worker, which reports 6 here, an abort in this worker reports 1, so
        // Export_Images shows no message.
        oResult = 1;

        if (itfProgressCallback != null)
          itfProgressCallback.ProcessResult = oResult;

        Trace.WriteLine("ExportWorker: ThreadAbortException");
        Thread.ResetAbort();
      }
      catch (ThreadInterruptedException eThreadInterruptedException)
      {
        // An interrupt leaves the last stored code unchanged.
        Trace.WriteLine("ExportWorker: ThreadInterruptedException");
      }
      finally
      {
        // The cursor is restored and End is called on every exit, including the early returns.
        System.Windows.Forms.Cursor.Current = cCurrent;
        if (itfProgressCallback != null)
        {
          itfProgressCallback.End();
        }
      }

      return oResult;
    }

    #endregion

    /// <summary>
    /// Formats a time for the info list, the progress text and the title bar. Absolute and
    /// Timestamp show the clock time with six fraction digits, Duration shows only seconds, and
    /// Remaining and Downtime show seconds relative to the start marker or to the marker.
    /// </summary>
    public string FormatDateTime(DateTime oTime, Time_RangePosition_Ctrl.eDisplayType_Time eFormat)
    {
      switch (eFormat)
      {
        case Time_RangePosition_Ctrl.eDisplayType_Time.Absolute:
          // The culture's full date and time, then the microseconds. For example,
          // "…12:30:05.123456".
          return (oTime.ToString() + "." + oTime.ToString("ffffff"));

        case Time_RangePosition_Ctrl.eDisplayType_Time.Timestamp:
          // "T" is the culture's long time pattern, so the date is left out.
          return (oTime.ToString("T") + "." + oTime.ToString("ffffff"));
        case Time_RangePosition_Ctrl.eDisplayType_Time.Duration:
          // Only the second of the minute is shown, behind a "..:" prefix. For example, 12:30:05.5
          // becomes "..:05.500000".
          return (string.Format("..:{0:d2}.{1}", oTime.Second, oTime.ToString("ffffff")));
        case Time_RangePosition_Ctrl.eDisplayType_Time.Remaining:
          // The seconds since the export start, with six decimals. A time 2.5 s after the start
          // gives "..:2.500000".
          return (string.Format("..:{0:f6}", (oTime - m_oTime_ExportBeginn).TotalSeconds));
        case Time_RangePosition_Ctrl.eDisplayType_Time.Downtime:
          // The seconds relative to the marker. Times before the marker come out negative.
          return (string.Format("..:{0:f6}", (oTime - m_oTime_Marker).TotalSeconds));
        default:
          return (oTime.ToString() + "." + oTime.ToString("ffffff"));
      }
    }

    /// <summary>
    /// Turns a TimeSpan into text and drops the last character of any text longer than 8
    /// characters. For example, "00:00:01.2345670" becomes "00:00:01.234567", while "00:00:01" is
    /// unchanged.
    /// </summary>
    public string FormatTimeSpan(TimeSpan oTimeSpan)
    {
      String strTimeSpan = oTimeSpan.ToString();
      int iLength = strTimeSpan.Length;
      if (iLength > 8)
        strTimeSpan = strTimeSpan.Remove(iLength - 1, 1);

      return (strTimeSpan);
    }

  }
}
