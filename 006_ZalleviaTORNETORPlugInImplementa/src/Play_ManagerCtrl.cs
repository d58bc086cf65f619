/*
 * Plays back a recording of several devices inside a tab page: a toolbar (play/pause, frame steps,
 * stop, edit menu, export), a speed trackbar, a time bar with start, stop and marker handles, and
 * a device selector that shows the play controls of all devices or of one. UpdateData moves state
 * between the time bar and the bound MultiSequenz in either direction, and DisplayUpdateControls
 * rebuilds the device list, docks each device's play control, maps the stored time shift onto the
 * trackbar and sizes the panels. While the timer field is non-null the player counts as running,
 * and each callback of OnPlayFrame_Timer advances the time bar and hands the new position through
 * ShowCurrentFrame to MultiSequenz.PlayRecord. Event subscriptions on the parent (found by
 * reflection) and on the data set's DeviceManager are always removed before they are added again,
 * and the control can be moved to another data set and parent with ReUsePlay_ManagerCtrl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
    /// This Control displays a single player control for the whole multi sequenz or for each device.
	/// </summary>
	public partial class Play_ManagerCtrl: TabPage_BasicCtrl
	{
		#region Konstruktor und Dispose ---------------------------------------------------------------------------------------------------
		~Play_ManagerCtrl()
		{			
			// The finalizer skips the managed teardown, which runs only on explicit disposal.
			Dispose(false);
		}	

		/// <summary>
		/// On explicit disposal the player is stopped first, so that no timer callback runs into
		/// controls being torn down, and then the language and the parent/device subscriptions are
		/// released; the two references below are cleared on both paths.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				StopDisplayRefreshTimer();

				if(m_oPlugInModule != null)
					m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);

				RemoveEventHandlers();
			}

			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );

			// Cleared after base disposal so that any late call hits the null guards on
			// m_oMultiSequenz and returns early.
			m_oMultiSequenz = null;
			m_oPlugInModule = null;						
		}
		#endregion 

		#region Vom Designer erstellt --------------------------------------------------------------------------------------------------------

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnPlayPause;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStopPlay;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnExportRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnForward;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnBackward;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnEdit;
		private System.Windows.Forms.Label m_oLblSpeed_Title;
		private System.Windows.Forms.Label m_oLblDisplayType;
		private System.Windows.Forms.Panel m_oPnlPlayCtrl;
		private System.Windows.Forms.Panel m_oPnlPlayCtrls_AllDevices;
		private System.Windows.Forms.ComboBox m_oCoBDisplayType_Device;
		private System.Windows.Forms.ComboBox m_oCoBDisplayType_Time;
		private System.Windows.Forms.TrackBar m_oTrbSpeed;
		/// <summary>
		/// A non-null value means playback is running; IsPlayerOn, the play/pause button and
		/// DisplayUpdateControls read the state from this reference alone.
		/// </summary>
		protected System.Threading.Timer m_oTimer_DisplayRefresh;
		/// <summary>
		/// Time the position advances per frame at the nominal frame period; a negative value plays
		/// backwards, and it is saved to the data set as Play_SpeedShift_TimeSpan.
		/// </summary>
		private System.TimeSpan m_oTimeSpan_Shift;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz m_oMultiSequenz;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl m_oPlayerRangePos;
		private System.Windows.Forms.CheckBox m_oChBPlayerRangePos_ExtendedView;
		private System.Windows.Forms.Label m_LblSpeed_Neg;
		private System.Windows.Forms.Label m_LblSpeed_Pos;
		private System.Windows.Forms.Label m_oLblSpeed;
		private System.Windows.Forms.ContextMenu m_oMnuEdit;
		private System.Windows.Forms.MenuItem m_oMnuItmRecordResyncTrigger;
		private System.Windows.Forms.MenuItem m_oMnuItmRecordCut;
		private System.Windows.Forms.Label m_LblSpeed_Null;
		/// <summary>
		/// The exact DeviceManager instance that was subscribed, so RemoveEventHandlers detaches
		/// from the same object even if the data set's DeviceManager changes in the meantime.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DeviceManager m_oDeviceManager_UsedForEvents;
		/// <summary>
		/// -1 selects all devices, otherwise an index into SingleSequenzList; the device combo box
		/// index is always this value plus one, because entry 0 is the "all devices" item.
		/// </summary>
		private int m_iDisplayType_Device = 0;
		/// <summary>
		/// Index of the selected time format entry, 0 to 4, in the order the entries are added in
		/// Translate.
		/// </summary>
		protected int m_iDisplayType_Time = 0;
		protected bool m_bUpdateControls_InProgress = false; // Markiert, dass eine DisplayUpdateControls_Worker-Routine gerad ausgeführt wird.
		private System.TimeSpan m_oPlayFramePeriod=System.TimeSpan.Parse("00:00:00.0100000"); //Angefordete Zeit zwischen 2 Bildern, um Aufnahme mit angegebener Geschwindigkeit abzuspielen. (Für Geschw.-Fak. =100)
		private System.TimeSpan m_oPlayFramePeriod_Real=System.TimeSpan.Parse("00:00:00.0100000"); //Letzte gemessene Zeit zwischen 2 Bildern.
		private bool m_bPlayAuto_Timer_InProgress=false; //Zeigt an, ob der Bild-Periode-Timer noch ausgeführt wird.
		/// <summary>
		/// Ticks of 0 means no frame has been timed yet, so the first callback uses the nominal
		/// period instead of a measured one.
		/// </summary>
		private System.DateTime m_oLastEventTime = new System.DateTime(0);//Marke für die Zeitmessung für Bildperioden
		#endregion

		#region Vom Designer erstellt --------------------------------------------------------------------------------------------------------
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Play_ManagerCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnBackward = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnPlayPause = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnForward = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnStopPlay = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnEdit = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oMnuEdit = new System.Windows.Forms.ContextMenu();
			this.m_oMnuItmRecordResyncTrigger = new System.Windows.Forms.MenuItem();
			this.m_oMnuItmRecordCut = new System.Windows.Forms.MenuItem();
			this.m_oBtnExportRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oPnlPlayCtrl = new System.Windows.Forms.Panel();
			this.m_LblSpeed_Pos = new System.Windows.Forms.Label();
			this.m_LblSpeed_Neg = new System.Windows.Forms.Label();
			this.m_LblSpeed_Null = new System.Windows.Forms.Label();
			this.m_oChBPlayerRangePos_ExtendedView = new System.Windows.Forms.CheckBox();
			this.m_oPlayerRangePos = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl();
			this.m_oCoBDisplayType_Device = new System.Windows.Forms.ComboBox();
			this.m_oLblDisplayType = new System.Windows.Forms.Label();
			this.m_oLblSpeed_Title = new System.Windows.Forms.Label();
			this.m_oCoBDisplayType_Time = new System.Windows.Forms.ComboBox();
			this.m_oTrbSpeed = new System.Windows.Forms.TrackBar();
			this.m_oLblSpeed = new System.Windows.Forms.Label();
			this.m_oPnlPlayCtrls_AllDevices = new System.Windows.Forms.Panel();
			this.m_oPnlPlayCtrl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oTrbSpeed)).BeginInit();
			this.SuspendLayout();
			// 
			// m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.m_oBtnBackward,
																						  this.m_oBtnPlayPause,
																						  this.m_oBtnForward,
																						  this.m_oBtnStopPlay,
																						  this.m_oBtnEdit,
																						  this.m_oBtnExportRecord});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(55, 45);
			this.m_oToolBar.CausesValidation = false;
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(360, 49);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.TabStop = true;
			this.m_oToolBar.Wrappable = false;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnBackward
			// 
			this.m_oBtnBackward.ImageIndex = 4;
			this.m_oBtnBackward.Name = "";
			this.m_oBtnBackward.Text = "Schritt";
			// 
			// m_oBtnPlayPause
			// 
			this.m_oBtnPlayPause.ImageIndex = 0;
			this.m_oBtnPlayPause.Name = "";
			this.m_oBtnPlayPause.Text = "Start";
			// 
			// m_oBtnForward
			// 
			this.m_oBtnForward.ImageIndex = 5;
			this.m_oBtnForward.Name = "";
			this.m_oBtnForward.Text = "Schritt";
			// 
			// m_oBtnStopPlay
			// 
			this.m_oBtnStopPlay.ImageIndex = 2;
			this.m_oBtnStopPlay.Name = "";
			this.m_oBtnStopPlay.Text = "Stop";
			// 
			// m_oBtnEdit
			// 
			this.m_oBtnEdit.DropDownMenu = this.m_oMnuEdit;
			this.m_oBtnEdit.ImageIndex = 6;
			this.m_oBtnEdit.Name = "";
			this.m_oBtnEdit.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnEdit.Text = "Bearbeiten";
			// 
			// m_oMnuEdit
			// 
			this.m_oMnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_oMnuItmRecordResyncTrigger,
																					   this.m_oMnuItmRecordCut});
			// 
			// m_oMnuItmRecordResyncTrigger
			// 
			this.m_oMnuItmRecordResyncTrigger.Index = 0;
			this.m_oMnuItmRecordResyncTrigger.Text = "Ein-Trigger Zeitresynchronisierung";
			this.m_oMnuItmRecordResyncTrigger.Click += new System.EventHandler(this.m_oMnuItmRecordResyncTrigger_Click);
			// 
			// m_oMnuItmRecordCut
			// 
			this.m_oMnuItmRecordCut.Index = 1;
			this.m_oMnuItmRecordCut.Text = "Aufnahme kürzen auf Start- und Endemarke ";
			this.m_oMnuItmRecordCut.Click += new System.EventHandler(this.m_oMnuItmRecordCut_Click);
			// 
			// m_oBtnExportRecord
			// 
			this.m_oBtnExportRecord.ImageIndex = 3;
			this.m_oBtnExportRecord.Name = "";
			this.m_oBtnExportRecord.Text = "Export";
			// 
			// m_oPnlPlayCtrl
			// 
			this.m_oPnlPlayCtrl.AutoScroll = true;
			this.m_oPnlPlayCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlPlayCtrl.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.m_LblSpeed_Pos,
																						 this.m_LblSpeed_Neg,
																						 this.m_LblSpeed_Null,
																						 this.m_oChBPlayerRangePos_ExtendedView,
																						 this.m_oPlayerRangePos,
																						 this.m_oCoBDisplayType_Device,
																						 this.m_oToolBar,
																						 this.m_oLblDisplayType,
																						 this.m_oLblSpeed_Title,
																						 this.m_oCoBDisplayType_Time,
																						 this.m_oTrbSpeed,
																						 this.m_oLblSpeed});
			this.m_oPnlPlayCtrl.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlPlayCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlPlayCtrl.Name = "m_oPnlPlayCtrl";
			this.m_oPnlPlayCtrl.Size = new System.Drawing.Size(808, 136);
			this.m_oPnlPlayCtrl.TabIndex = 0;
			// 
			// m_LblSpeed_Pos
			// 
			this.m_LblSpeed_Pos.Location = new System.Drawing.Point(498, 48);
			this.m_LblSpeed_Pos.Name = "m_LblSpeed_Pos";
			this.m_LblSpeed_Pos.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Pos.TabIndex = 5;
			this.m_LblSpeed_Pos.Text = "+";
			this.m_LblSpeed_Pos.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Pos.Click += new System.EventHandler(this.m_LblSpeed_Pos_Click);
			// 
			// m_LblSpeed_Neg
			// 
			this.m_LblSpeed_Neg.Location = new System.Drawing.Point(360, 48);
			this.m_LblSpeed_Neg.Name = "m_LblSpeed_Neg";
			this.m_LblSpeed_Neg.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Neg.TabIndex = 3;
			this.m_LblSpeed_Neg.Text = "-";
			this.m_LblSpeed_Neg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Neg.Click += new System.EventHandler(this.m_LblSpeed_Neg_Click);
			// 
			// m_LblSpeed_Null
			// 
			this.m_LblSpeed_Null.Location = new System.Drawing.Point(432, 48);
			this.m_LblSpeed_Null.Name = "m_LblSpeed_Null";
			this.m_LblSpeed_Null.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Null.TabIndex = 4;
			this.m_LblSpeed_Null.Text = "0";
			this.m_LblSpeed_Null.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Null.Click += new System.EventHandler(this.m_LblSpeed_Null_Click);
			// 
			// m_oChBPlayerRangePos_ExtendedView
			// 
			this.m_oChBPlayerRangePos_ExtendedView.Location = new System.Drawing.Point(584, 48);
			this.m_oChBPlayerRangePos_ExtendedView.Name = "m_oChBPlayerRangePos_ExtendedView";
			this.m_oChBPlayerRangePos_ExtendedView.Size = new System.Drawing.Size(208, 16);
			this.m_oChBPlayerRangePos_ExtendedView.TabIndex = 9;
			this.m_oChBPlayerRangePos_ExtendedView.Text = "Erweiterte Zeitleiste anzeigen";
			this.m_oChBPlayerRangePos_ExtendedView.CheckedChanged += new System.EventHandler(this.m_oChBPlayerRangePos_ExtendedView_CheckedChanged);
			// 
			// m_oPlayerRangePos
			// 
			this.m_oPlayerRangePos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPlayerRangePos.DisplayMarker = true;
			this.m_oPlayerRangePos.DisplayRangeText = true;
			this.m_oPlayerRangePos.DisplayType_Time = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eDisplayType_Time.WithoutDate;
			this.m_oPlayerRangePos.DisplayValueText = true;
			this.m_oPlayerRangePos.DivisionNum = 10;
			this.m_oPlayerRangePos.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oPlayerRangePos.ExtendedView = true;
			this.m_oPlayerRangePos.ExtendedViewItemHeight = 35;
			this.m_oPlayerRangePos.HeightOfBar = 8;
			this.m_oPlayerRangePos.HeightOfMark = 24;
			this.m_oPlayerRangePos.HeightOfTick = 6;
			this.m_oPlayerRangePos.InnerColor = System.Drawing.Color.Black;
			this.m_oPlayerRangePos.Location = new System.Drawing.Point(0, 68);
			this.m_oPlayerRangePos.Marker = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.MarkerColor = System.Drawing.Color.Blue;
			this.m_oPlayerRangePos.Name = "m_oPlayerRangePos";
			this.m_oPlayerRangePos.Orientation = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eRangeBarOrientation.Horizontal;
			this.m_oPlayerRangePos.RangeMaximum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.RangeMinimum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.ScaleOrientation = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eTopBottomOrientation.Bottom;
			this.m_oPlayerRangePos.Size = new System.Drawing.Size(804, 64);
			this.m_oPlayerRangePos.TabIndex = 10;
			this.m_oPlayerRangePos.TimeSpan_ScrollStep = System.TimeSpan.Parse("00:00:00.0010000");
			this.m_oPlayerRangePos.TotalMaximum = new System.DateTime(2005, 4, 18, 0, 0, 0, 1);
			this.m_oPlayerRangePos.TotalMinimum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.Value = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.ValueColor = System.Drawing.SystemColors.Control;
			this.m_oPlayerRangePos.ValueChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oPlayerRangePos_PositionChanging);
			this.m_oPlayerRangePos.MinRangeChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MinRangeChangedEventHandler(this.m_oPlayerRangePos_MinRangeChanged);
			this.m_oPlayerRangePos.MarkerChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MarkerChangedEventHandler(this.m_oPlayerRangePos_MarkerChanging);
			this.m_oPlayerRangePos.MinRangeChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MinRangeChangedEventHandler(this.m_oPlayerRangePos_MinRangeChanging);
			this.m_oPlayerRangePos.MarkerChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MarkerChangedEventHandler(this.m_oPlayerRangePos_MarkerChanged);
			this.m_oPlayerRangePos.ValueChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oPlayerRangePos_PositionChanged);
			this.m_oPlayerRangePos.MaxRangeChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MaxRangeChangedEventHandler(this.m_oPlayerRangePos_MaxRangeChanging);
			this.m_oPlayerRangePos.MaxRangeChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MaxRangeChangedEventHandler(this.m_oPlayerRangePos_MaxRangeChanged);
			// 
			// m_oCoBDisplayType_Device
			// 
			this.m_oCoBDisplayType_Device.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDisplayType_Device.Location = new System.Drawing.Point(584, 0);
			this.m_oCoBDisplayType_Device.Name = "m_oCoBDisplayType_Device";
			this.m_oCoBDisplayType_Device.Size = new System.Drawing.Size(216, 21);
			this.m_oCoBDisplayType_Device.TabIndex = 7;
			this.m_oCoBDisplayType_Device.SelectedIndexChanged += new System.EventHandler(this.m_oCoBDisplayType_Device_SelectedIndexChanged);
			// 
			// m_oLblDisplayType
			// 
			this.m_oLblDisplayType.Location = new System.Drawing.Point(520, 0);
			this.m_oLblDisplayType.Name = "m_oLblDisplayType";
			this.m_oLblDisplayType.Size = new System.Drawing.Size(64, 16);
			this.m_oLblDisplayType.TabIndex = 6;
			this.m_oLblDisplayType.Text = "Anzeige:";
			// 
			// m_oLblSpeed_Title
			// 
			this.m_oLblSpeed_Title.Location = new System.Drawing.Point(368, 0);
			this.m_oLblSpeed_Title.Name = "m_oLblSpeed_Title";
			this.m_oLblSpeed_Title.Size = new System.Drawing.Size(96, 16);
			this.m_oLblSpeed_Title.TabIndex = 1;
			this.m_oLblSpeed_Title.Text = "Geschwindigkeit:";
			// 
			// m_oCoBDisplayType_Time
			// 
			this.m_oCoBDisplayType_Time.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDisplayType_Time.Location = new System.Drawing.Point(584, 24);
			this.m_oCoBDisplayType_Time.Name = "m_oCoBDisplayType_Time";
			this.m_oCoBDisplayType_Time.Size = new System.Drawing.Size(216, 21);
			this.m_oCoBDisplayType_Time.TabIndex = 8;
			this.m_oCoBDisplayType_Time.SelectedIndexChanged += new System.EventHandler(this.m_oCoBDisplayType_Time_SelectedIndexChanged);
			// 
			// m_oTrbSpeed
			// 
			this.m_oTrbSpeed.AutoSize = false;
			this.m_oTrbSpeed.LargeChange = 1;
			this.m_oTrbSpeed.Location = new System.Drawing.Point(360, 16);
			this.m_oTrbSpeed.Maximum = 100;
			this.m_oTrbSpeed.Minimum = -100;
			this.m_oTrbSpeed.Name = "m_oTrbSpeed";
			this.m_oTrbSpeed.Size = new System.Drawing.Size(160, 32);
			this.m_oTrbSpeed.TabIndex = 2;
			this.m_oTrbSpeed.TickFrequency = 10;
			this.m_oTrbSpeed.Scroll += new System.EventHandler(this.m_oTrbSpeed_Scroll);
			// 
			// m_oLblSpeed
			// 
			this.m_oLblSpeed.Location = new System.Drawing.Point(464, 0);
			this.m_oLblSpeed.Name = "m_oLblSpeed";
			this.m_oLblSpeed.Size = new System.Drawing.Size(48, 16);
			this.m_oLblSpeed.TabIndex = 1;
			this.m_oLblSpeed.Text = "--";
			// 
			// m_oPnlPlayCtrls_AllDevices
			// 
			this.m_oPnlPlayCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlPlayCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlPlayCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlPlayCtrls_AllDevices.Location = new System.Drawing.Point(0, 136);
			this.m_oPnlPlayCtrls_AllDevices.Name = "m_oPnlPlayCtrls_AllDevices";
			this.m_oPnlPlayCtrls_AllDevices.Size = new System.Drawing.Size(808, 368);
			this.m_oPnlPlayCtrls_AllDevices.TabIndex = 1;
			// 
			// Play_ManagerCtrl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.m_oPnlPlayCtrls_AllDevices);
			this.Controls.Add(this.m_oPnlPlayCtrl);
			this.Name = "Play_ManagerCtrl";
			this.Size = new System.Drawing.Size(808, 504);
			this.Load += new System.EventHandler(this.PlayCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.PlayCtrl_VisibleChanged);
			this.m_oPnlPlayCtrl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_oTrbSpeed)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion 

		#region Properties ------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Referenz auf übergebenen Datensatz.
		/// </summary>
		public MultiSequenz MultiSequenz{get{return m_oMultiSequenz;}}
		#endregion

		#region Öffentliche Routinen ------------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Rebinds this control to another data set and parent; returns false without changing
		/// anything when the new set is null or already bound. If playback was running it is
		/// stopped for the switch and restarted at the end, so the player state carries over.
		/// </summary>
		public bool ReUsePlay_ManagerCtrl(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz_New,System.Windows.Forms.Control oParent)
		{
			MultiSequenz oMULtiSequenz_Temp=m_oMultiSequenz;

			//Check Parameters
			if(oMultiSequenz_New==null) return false;					
			// Holds the previous data set for unlinking and for removing its devices' play
			// controls further down.
			if(oMULtiSequenz_Temp==oMultiSequenz_New)	return false; //Kein Datensatz-Wechsel vorhanden.

			//Timer beenden
			bool oldIsPlayerOn=(m_oTimer_DisplayRefresh!=null);
			StopDisplayRefreshTimer();

			SuspendLayout();
			// Must run while Parent is still the old parent, since the reflection-based removal
			// works on whatever Parent currently is.
			RemoveEventHandlers();//Vorhandene löschen

			//Falls neuer Datensatz noch alten Play_ManagerCtrl enthälr löschen.
			if(oMultiSequenz_New.Play_ManagerCtrl!=null)
			{
				// A data set keeps at most one manager control: any other control already bound to
				// the new set is disposed before this one takes its place.
				oMultiSequenz_New.Play_ManagerCtrl.Dispose();				
				oMultiSequenz_New.Play_ManagerCtrl=null;
				System.Diagnostics.Trace.WriteLine("ReUsePlay_ManagerCtrl : Found existing Play_ManagerCtrl in oMultiSequenz_New !! Mem Leak ?!");
			}

			//Datensatz zu erstze Control umhängen
			m_oMultiSequenz=oMultiSequenz_New;
			// The link is kept in both directions: the data set points back to its control and the
			// old set loses its pointer.
			oMultiSequenz_New.Play_ManagerCtrl=this;
			if(oMULtiSequenz_Temp!=null) oMULtiSequenz_Temp.Play_ManagerCtrl=null;//Alten DataSatz vom Control trennen


			Parent=oParent;
			if(!oParent.Controls.Contains(this))		oParent.Controls.Add(this);//Neues Parent-Object Controls Member hinzufügen falls benötigt.
			// Subscribes to the new parent's events and to the new set's DeviceManager.
			AddEventHandlers();				
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);//m_oMulitSequenz setzen für Eintzelske ScrollLeiste.
			// Only when both start and stop are still zero, that is never set, is the play range
			// widened to the whole recording as reported by the time bar after Initialize.
			if(m_oMultiSequenz.Play_StopTime.Ticks==0)
				if(m_oMultiSequenz.Play_StartTime.Ticks==0)
				{
					m_oMultiSequenz.Play_StartTime=m_oPlayerRangePos.TotalMinimum;
					m_oMultiSequenz.Play_StopTime=m_oPlayerRangePos.TotalMaximum;
				}

			// false loads the stored play range, marker, current time, speed and device choice
			// into the controls.
			UpdateData(false);//Steuerungs-Elemente gemäß Preferences aktualiseren

			#region Play_Control-Ctrl von vorherigem Datensatz lösen ---------------------------------------------------------
			//Alle Play_ControlCtrls und Play_Control-Objekte von Eintelsequenzen der Erstzen Datens, 
			//die zum Control gehören -Events lösen!

			//Falls gefunden, vorherigen Datensatz Einzelsequenzen von Ansicht trennen.
			if(oMULtiSequenz_Temp!=null)
			{
				// Each device of the old set gets its play control removed, so nothing from the
				// previous recording stays in the device panel.
				int iNumOfIC_Boxes=oMULtiSequenz_Temp.SingleSequenzList.Count;
				for(int iIndex=0;iIndex<iNumOfIC_Boxes;iIndex++)
				{
					SingleSequenz oSingleSequenz=oMULtiSequenz_Temp.SingleSequenzList[iIndex];
					if(oSingleSequenz!=null) oSingleSequenz.DeletePlayCtrl();
				}
				oMULtiSequenz_Temp.Play_ManagerCtrl=null;
			}
			#endregion ---------------------------------------------------------------------------------------------------------------------------------

			ResumeLayout();
			if(oldIsPlayerOn) StartDisplayRefreshTimer();//Timer starten
			DisplayUpdateControls();
			return true;
		}

		/// <summary>
		/// Subscribed to the plug-in module's LanguageChanged event; Dispose detaches it again.
		/// </summary>
		public virtual void OnLanguageChanged(object sender,EventArgs e)
		{
			Translate();
		}

		protected void Translate()
		{
			// Without a plug-in module no text is translated and no refresh is triggered.
			if(PlugInModule!=null)
			{
				// Beschriftungen der Symbole in der ToolBar
				m_oBtnBackward.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnBackward","Schritt");
				// Always the "Start" caption here; DisplayUpdateControls swaps it for "Pause" when
				// the player is running.
				m_oBtnPlayPause.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Start","Start");
				m_oBtnForward.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnForward","Schritt");
				m_oBtnStopPlay.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnStopPlay","Stop");
				m_oBtnEdit.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnEdit","Bearbeiten");
				m_oBtnExportRecord.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnExportRecord","Exportieren");
				m_oToolBar.PerformLayout();//Um Anzeigefehler zu beseutigen.

				// Beschriftung der Controls der Geschwindigkeits   -                                     m_oPnlPlayCtrl
				m_oLblSpeed_Title.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oLblSpeed","Geschw. Faktor:");
				m_oLblDisplayType.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oLblDisplayType","Anzeige:");
				m_oMnuItmRecordResyncTrigger.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oMnuItmRecordResyncTrigger","Ein-Trigger Zeitresynchronisierung");
				m_oMnuItmRecordCut.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oMnuItmRecordCut","Aufnahme kürzen auf Start- und Endemarke");

				// Beschriftung der Listeneinträge des Steuerlements-Formats
				int iItem=m_oCoBDisplayType_Time.SelectedIndex;
				// Clearing the list drops the selection, so the index saved just above is put back
				// afterwards, but only if it still exists.
				m_oCoBDisplayType_Time.Items.Clear();
				// The order of these five entries must match the index cases in
				// m_oCoBDisplayType_Time_SelectedIndexChanged, from date display at 0 to
				// marker-relative seconds at 4.
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item1","Absolut (mit Datum)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item2","Absolut (ohne Datum)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item3","Absolut (nur Sekunden)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item4","Relativ zum Start (nur Sekunden)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item5","Relativ zu 0-Marke (nur Sekunden)"));
				if(iItem>=0 && iItem<m_oCoBDisplayType_Time.Items.Count)
					m_oCoBDisplayType_Time.SelectedIndex=iItem;

				m_oChBPlayerRangePos_ExtendedView.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oChBPlayerRangePos_ExtendedView","Erweiterte Zeitleiste anzeigen");

				//Liste der Geräte wird im zweite Routine übersetzt.

				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Muß überschieben werden, wenn Tabpage/PlugInDiagram im Browser ausgewählt wird.
		/// </summary>
		protected override void OnTabPageSelected(object sender, EventArgs e)
		{			
			//Wichtig für Aktionen in Tab-MultiSequenz und zugehörigem Browser
			if(MultiSequenz!=null && PlugInModule!=null)
			{
				// Tells the archive which data set is active, so actions in the browser work on
				// the set of the selected tab.
				if(PlugInModule.MultiSequenzArchive!=null)
					PlugInModule.MultiSequenzArchive.SelectedMultiSequenz=MultiSequenz;
			}

			DisplayUpdateControls();			
			base.OnTabPageSelected (sender, e);
		}

		/// <summary>
		/// Muß überschrieben werden, wenn die Preferences geladen werden.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
		}

		/// <summary>
		/// Muß überschrieben werden, wenn die Preferences gespeichert werden.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
		}
        #endregion

        #region Private Member- Funktionen ------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Hiding the control stops playback; showing it only redraws and does not restart the
        /// player.
        /// </summary>
        private void PlayCtrl_VisibleChanged(object sender, EventArgs e)
		{
			if(Visible) DisplayUpdateControls();
			else		StopDisplayRefreshTimer();
		}

		/// <summary>
		/// The parent's type is not known here, so its events are looked up by name through
		/// reflection and any event the parent lacks is silently skipped.
		/// </summary>
		public void AddEventHandlers()
		{
			//Es können mehrere Abspiel-Controls erzeugt werden, die sich alle demselben Datensatzobjekt bedienen. Vor einem
			//neuen AddEventHandler sind deshlab alle Eventhandler zu entfernen.
			RemoveEventHandlers();			

			//Nicht das Object der PlugIn-Page, da dies ja nochmal, eine Ebene höher für jeden Tabpage-Wechsel läuft
			if(Parent!=null)
			{
				//virtual command --> polymorphism see Delegates.
				EventInfo pInfo = Parent.GetType().GetEvent("SelectedIndexChanged"); //Von Table Control
				// SelectedIndexChanged is the tab control's own event; the other two names are
				// looked for on custom parent types.
				if(pInfo != null) pInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
				pInfo = Parent.GetType().GetEvent("TabPageSelected");//Own
				if(pInfo != null) pInfo.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));
				pInfo = Parent.GetType().GetEvent("TabPageDeSelected");//Own
				if(pInfo != null) pInfo.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}

			//Datensenderkonfiguration managen
			if(m_oMultiSequenz!=null && m_oMultiSequenz.DeviceManager!=null)
			{
				// Remembered so the unsubscribe in RemoveEventHandlers reaches the same instance.
				m_oDeviceManager_UsedForEvents=m_oMultiSequenz.DeviceManager;
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork+=new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork+=new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged+=new DeviceManagerEventHandler(OnNetworkListChanged);
			}
		}

		/// <summary>
		/// Removal works with fresh delegate instances because delegates are compared by target and
		/// method, so calling this when nothing is subscribed does no harm; it also stops the
		/// player.
		/// </summary>
		public void RemoveEventHandlers()
		{			
			StopDisplayRefreshTimer();
			if(Parent!=null)
			{
				//Suchen ob beim Parent-Objekt ein Event existent ist, was in CoreLibrary gelöst wird
				EventInfo pInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
				if(pInfo != null) pInfo.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
				pInfo = Parent.GetType().GetEvent("TabPageSelected");
				if(pInfo != null) pInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));
				pInfo = Parent.GetType().GetEvent("TabPageDeSelected");
				if(pInfo != null) pInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
			}

			if(m_oDeviceManager_UsedForEvents!=null)
			{
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork-=new DeviceManagerEventHandler(OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork-=new DeviceManagerEventHandler(OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged-=new DeviceManagerEventHandler(OnNetworkListChanged);
				m_oDeviceManager_UsedForEvents=null;
			}
		}		

		/// <summary>
		/// Requires m_oMultiSequenz to be set before the control loads, because it is read here
		/// without a null check; the steps mirror the rebinding part of ReUsePlay_ManagerCtrl.
		/// </summary>
		private void PlayCtrl_Load(object sender, EventArgs e)
		{	
			Translate();
			AddEventHandlers();	
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);//m_oMulitSequenz setzen für Eintzelske ScrollLeiste.
			if(m_oMultiSequenz.Play_StopTime.Ticks==0)
				if(m_oMultiSequenz.Play_StartTime.Ticks==0)
				{
					m_oMultiSequenz.Play_StartTime=m_oPlayerRangePos.TotalMinimum;
					m_oMultiSequenz.Play_StopTime=m_oPlayerRangePos.TotalMaximum;
				}
			UpdateData(false);
		}

		/// <summary>
		/// Runs the worker on the UI thread; Invoke blocks the calling thread until the worker has
		/// finished.
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			if(this.InvokeRequired){UpdateDataInvoker oInvoker=new UpdateDataInvoker(UpdateData_Worker);this.Invoke(oInvoker,new object[]{saveandvalidate});}
			else					UpdateData_Worker(saveandvalidate);
		}

		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		/// <summary>
		/// true saves the time bar range, marker, speed shift and device choice into the data set;
		/// false loads them back into the controls and redraws. Does nothing for an unbound or
		/// disposed set.
		/// </summary>
		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if(m_oMultiSequenz == null)	return;
			if(m_oMultiSequenz.IsDisposed) return;

			if(saveandvalidate)
			{
				m_oMultiSequenz.Play_StartTime=m_oPlayerRangePos.RangeMinimum;
				m_oMultiSequenz.Play_StopTime=m_oPlayerRangePos.RangeMaximum;
				m_oMultiSequenz.Play_MarkerTime=m_oPlayerRangePos.Marker;
				m_oMultiSequenz.Play_SpeedShift_TimeSpan=m_oTimeSpan_Shift;
				m_oMultiSequenz.Play_SelectedSingleSequenzIndex=m_iDisplayType_Device;
			}
			else
			{
				//Paramter der Range Control setzen.
				m_oPlayerRangePos.TotalMaximum=m_oMultiSequenz.GetRecordData_MaxTime();
				m_oPlayerRangePos.TotalMinimum=m_oMultiSequenz.GetRecordData_MinTime();
				m_oPlayerRangePos.RangeMaximum=m_oMultiSequenz.Play_StopTime;
				m_oPlayerRangePos.RangeMinimum=m_oMultiSequenz.Play_StartTime;				
				m_oPlayerRangePos.Marker=m_oMultiSequenz.Play_MarkerTime;
				m_oPlayerRangePos.Value=m_oMultiSequenz.Play_CurrentTime;
				// Keeps the position within the play range, e.g. start 10:00:05 and stored current
				// time 10:00:02 gives a position of 10:00:05.
				if(m_oPlayerRangePos.Value<m_oMultiSequenz.Play_StartTime) m_oPlayerRangePos.Value=m_oMultiSequenz.Play_StartTime;
				else if(m_oPlayerRangePos.Value>m_oMultiSequenz.Play_StopTime) m_oPlayerRangePos.Value=m_oMultiSequenz.Play_StopTime;
				m_oTimeSpan_Shift=m_oMultiSequenz.Play_SpeedShift_TimeSpan;
				m_iDisplayType_Device=m_oMultiSequenz.Play_SelectedSingleSequenzIndex;
				
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Turns the combo index into a device index by subtracting the "all devices" entry, e.g.
		/// index 2 selects the sequence at index 1 and index 0 gives -1 for all.
		/// </summary>
		private void m_oCoBDisplayType_Device_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(m_oMultiSequenz == null)					return;
			if(m_oMultiSequenz.IsDisposed)				return;
			int iDisplayType_Old=m_iDisplayType_Device;

			//Device-Index neu setzen
			m_iDisplayType_Device=m_oCoBDisplayType_Device.SelectedIndex-1;			

			//Check boundaries
			if(m_iDisplayType_Device>=m_oMultiSequenz.SingleSequenzList.Count)
			{
				// An index past the list, e.g. combo index 4 with three sequences, falls back to
				// "all devices"; setting the combo re-enters this handler, but then old and new
				// values match and nothing more happens.
				m_iDisplayType_Device=-1;
				m_oCoBDisplayType_Device.SelectedIndex=m_iDisplayType_Device+1;
			}

			// Saving and redrawing run only on a real change of selection.
			if(iDisplayType_Old!=m_iDisplayType_Device)
			{
				UpdateData(true);
				DisplayUpdateControls();
			}
        }

        /// <summary>
        /// A change of selected tab stops playback and saves the current settings into the data
        /// set.
        /// </summary>
        protected override void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			base.OnSelectedIndexChanged (sender, e);

			//Upadate of tab related settings	
			StopDisplayRefreshTimer();
			UpdateData(true);
			DisplayUpdateControls();
		}

		//Aktionen auf der Play-Toolbar
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Play starts only for a non-empty range (minimum before maximum); pause also saves
			// the reached position.
			if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnPlayPause)
			{
				if(m_oTimer_DisplayRefresh==null)			//Play Record
				{
					if(m_oPlayerRangePos.RangeMinimum< m_oPlayerRangePos.RangeMaximum) StartDisplayRefreshTimer();
				}
				else										//Pause Record
				{
					StopDisplayRefreshTimer();
					UpdateData(true);
				}						
				DisplayUpdateControls();
			}
			else if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnBackward)			//One Frame Backward
			{
				if(m_oMultiSequenz == null)					return;
				if(m_oMultiSequenz.IsDisposed)				return;
				// Jumps to the previous time that has recorded data and clamps it into the play
				// range before showing that frame.
				DateTime oValue_New=m_oMultiSequenz.GetRecordData_PreviousExistingTime(m_oPlayerRangePos.Value);
				if(oValue_New<m_oPlayerRangePos.RangeMinimum) oValue_New=m_oPlayerRangePos.RangeMinimum;
				if(oValue_New>m_oPlayerRangePos.RangeMaximum) oValue_New=m_oPlayerRangePos.RangeMaximum;
				m_oPlayerRangePos.Value=oValue_New;
				ShowCurrentFrame(false);	
			}
			else if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnForward)			//One Frame Forward
			{
				if(m_oMultiSequenz == null)					return;
				if(m_oMultiSequenz.IsDisposed)				return;
				// Same as the backward step, but with the next time that has recorded data.
				DateTime oValue_New=m_oMultiSequenz.GetRecordData_NextExistingTime(m_oPlayerRangePos.Value);
				if(oValue_New<m_oPlayerRangePos.RangeMinimum) oValue_New=m_oPlayerRangePos.RangeMinimum;
				if(oValue_New>m_oPlayerRangePos.RangeMaximum) oValue_New=m_oPlayerRangePos.RangeMaximum;
				m_oPlayerRangePos.Value=oValue_New;
                ShowCurrentFrame(false);		
			}
			else if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnStopPlay)		//Stop Record Play Back - Back to Start
			{
				// Stop rewinds the position to the start of the play range and saves it.
				StopDisplayRefreshTimer();
				m_oPlayerRangePos.Value=m_oPlayerRangePos.RangeMinimum;
				UpdateData(true);
				DisplayUpdateControls();				
			}
			else if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnEdit)			//DropDown Menü - Edit
			{
				// Opens the edit menu below the button's lower-left corner, so clicking the button
				// body also shows the menu and not only the drop-down arrow.
				System.Windows.Forms.Menu oMenu=m_oBtnEdit.DropDownMenu;
				if(oMenu!=null)
				{
					System.Windows.Forms.ContextMenu oMnuCtm=oMenu.GetContextMenu();
					if(oMnuCtm!=null)
					{
						int iIndex=m_oToolBar.Buttons.IndexOf(m_oBtnEdit);
						if(iIndex>=0 && iIndex<m_oToolBar.Buttons.Count)
						{                            
							Point oPoint=new Point(m_oToolBar.Buttons[iIndex].Rectangle.Left,m_oToolBar.Buttons[iIndex].Rectangle.Bottom);
							oMnuCtm.Show(m_oToolBar,oPoint);						
						}
					}
				}
			}
			else if(e.Button==(System.Windows.Forms.ToolBarButton)m_oBtnExportRecord)	//Export
			{
				if(m_oMultiSequenz == null)					return;
				if(m_oMultiSequenz.IsDisposed)				return;
				// Playback pauses while the modal export dialog is open and resumes afterwards if
				// it was running.
				bool bTimerRunning=(m_oTimer_DisplayRefresh!=null);
				StopDisplayRefreshTimer();
				double fPlaySpeed_Factor=0;
				// Speed factor is the time shift per frame divided by the frame period, e.g. a
				// shift of 50 ms at the 10 ms period gives 5; it stays 0 for a zero period.
				if(m_oPlayFramePeriod.TotalMilliseconds!=0) fPlaySpeed_Factor=m_oTimeSpan_Shift.TotalMilliseconds/m_oPlayFramePeriod.TotalMilliseconds;
				// The sign comes from the shift stored in the data set, so backward playback
				// always passes a negative factor.
				if(MultiSequenz.Play_SpeedShift_TimeSpan.Ticks<0) fPlaySpeed_Factor=-System.Math.Abs(fPlaySpeed_Factor);
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg oDialog=new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg(PlugInModule,MultiSequenz,false,true,fPlaySpeed_Factor);
				oDialog.DisplayType_Device=m_iDisplayType_Device;
				oDialog.DisplayType_Time=DisplayType_Time;
				oDialog.ShowDialog();	
				if(bTimerRunning) StartDisplayRefreshTimer();
				DisplayUpdateControls();
			}
		}

		private void m_oMnuItmRecordResyncTrigger_Click(object sender, System.EventArgs e)
		{			
			if(m_oMultiSequenz == null)					return;
			if(m_oMultiSequenz.IsDisposed)				return;
			// Resynchronising changes the recorded times, so the time bar is initialised again
			// from the data set before redrawing.
			m_oMultiSequenz.ResyncRecordData_OneTrigger();
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);
			DisplayUpdateControls();
		}

		private void m_oMnuItmRecordCut_Click(object sender, System.EventArgs e)
		{			
			if(m_oMultiSequenz == null)					return;
			if(m_oMultiSequenz.IsDisposed)				return;
			// Cutting shrinks the recording to the start and stop marks; the time bar is
			// re-initialised to the new bounds.
			m_oMultiSequenz.CutRecordData_ToStartStop();
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);
			DisplayUpdateControls();
		}

		public override void DisplayUpdateControls()
		{
			// Marshals to the UI thread with a blocking Invoke when called from another thread,
			// such as the timer.
			if(this.InvokeRequired) this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else					DisplayUpdateControls_Worker();
		}
		
		protected override void DisplayUpdateControls_Worker()
		{
			// Re-entry guard: a call arriving while a refresh is running is dropped after a 1 ms
			// pause, not queued, and the finally block always clears the flag.
			if(m_bUpdateControls_InProgress) 
            {
                System.Threading.Thread.Sleep(1);//Maschine entlasten, da aufgerufen unter verschiedenstne umständen...
                return;
            }
			m_bUpdateControls_InProgress=true;			
			try
			{

			// Local reference used for the rest of the refresh.
			MultiSequenz oMultiSequenzTemp=m_oMultiSequenz;
			if(m_oMultiSequenz == null) 
            {
                m_bUpdateControls_InProgress=false;
				return;
            }
			if(m_oMultiSequenz.IsDisposed) 
            {
                m_bUpdateControls_InProgress = false;
                return;
            }

			SuspendLayout();

			//Buttons (Play/Stop) einstellen.
			if(m_oTimer_DisplayRefresh!=null)
			{
				m_oBtnPlayPause.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Pause","Pause");
				m_oBtnPlayPause.ImageIndex=1;
				m_oBtnStopPlay.Enabled=true;
				m_oBtnExportRecord.Enabled=false;
			}
			else
			{
				m_oBtnPlayPause.Text=PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Start","Start");
				m_oBtnPlayPause.ImageIndex=0;
				m_oBtnStopPlay.Enabled=false;
				m_oBtnExportRecord.Enabled=true;
			}		

			if(m_iDisplayType_Time>=0 && m_iDisplayType_Time<m_oCoBDisplayType_Time.Items.Count)
				m_oCoBDisplayType_Time.SelectedIndex=m_iDisplayType_Time;

			//Start-Position der ersten DisPlay-Area des PanelControls
			Rectangle oPanelDockingRectangle=new Rectangle(0,0,m_oPnlPlayCtrls_AllDevices.Width,m_oPnlPlayCtrls_AllDevices.Height);
			
			#region Die einzelnen Sender-Play-Controls anzeigen ---------------------------------------------------------------------------------
			m_oPnlPlayCtrls_AllDevices.SuspendLayout();
			int iNumOfTotalVisibPlayCtrl=0;
			Control oLastPlayCtrl=null;
			int iNumOfIC_Boxes=oMultiSequenzTemp.SingleSequenzList.Count;

			//Alle Einträge ab iItemsNum löschen.
			while(m_oCoBDisplayType_Device.Items.Count>iNumOfIC_Boxes+1)
				m_oCoBDisplayType_Device.Items.RemoveAt(m_oCoBDisplayType_Device.Items.Count-1);
			//Übersetzten der ersten Zeile
			if(m_oCoBDisplayType_Device.Items.Count>0)
				m_oCoBDisplayType_Device.Items[0]=PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Device_Item1","Alle Geräte");
			else
				m_oCoBDisplayType_Device.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Device_Item1","Alle Geräte"));
			//Neue Item-Eintragen und die Play-Controls der IC-Sensoren zu diesem Play-Control hinzufügen
			for(int iIndex=0;iIndex<iNumOfIC_Boxes;iIndex++)
			{
				//Gerätenames einfügen oder updaten
				SingleSequenz oSingleSequenz=oMultiSequenzTemp.SingleSequenzList[iIndex];
				// Sequences without a device get no list entry and their play control is neither
				// shown nor hidden; the device is expected to implement IDevice_NetworkProperties
				// for its name.
				IDevice oDevice=oSingleSequenz.Device;
				if(oDevice!=null)
				{
					string strName=((IDevice_NetworkProperties)oSingleSequenz.Device).DeviceName;
					if(m_oCoBDisplayType_Device.Items.Count>iIndex+1)
						m_oCoBDisplayType_Device.Items[iIndex+1]=strName; else m_oCoBDisplayType_Device.Items.Add(strName);



                    //Show PlayCtrl if requided
                    if (m_iDisplayType_Device < 0 || m_iDisplayType_Device == iIndex)
                    {
                        Control oControl = oSingleSequenz.oShowPlayCtrl(m_oPnlPlayCtrls_AllDevices, oPanelDockingRectangle);
                        if (oControl != null)
                        {
                            // A single sequence fills the whole panel; with several, each is
                            // docked to the top and they stack.
                            if (iNumOfIC_Boxes == 1)
                            {
                                if (oControl.Dock != DockStyle.Fill) oControl.Dock = DockStyle.Fill;
                            }
                            else if (oControl.Dock != DockStyle.Top) oControl.Dock = DockStyle.Top;
                            oControl.BringToFront();//In Anzeige nach vorn bringen, so dass das letzes ganz oben zu sehen ist.
                            //Falls das Control überhaupt erscheint, dann zum Dock-Bereich zählen.
                            if (oControl.Size.Height > 0)
                            {
                                // Controls with zero height do not count as visible, so only real
                                // controls decide the fill case below.
                                iNumOfTotalVisibPlayCtrl++;
                                oLastPlayCtrl = oControl;
                            }
                            oPanelDockingRectangle.Offset(0, oControl.Size.Height);
                        }
                    }
                    else
                        oSingleSequenz.HidePlayCtrl();
				}
			}

			//Menüpunkt sperren, falls es nur ein Player aktiv ist.
			if(iNumOfIC_Boxes<2)m_oMnuItmRecordResyncTrigger.Enabled=false;
			else m_oMnuItmRecordResyncTrigger.Enabled=true;

			m_oPnlPlayCtrls_AllDevices.ResumeLayout();
            // When exactly one control ends up visible, e.g. a single device picked out of
            // several, it fills the panel instead of staying docked at the top.
            if (iNumOfTotalVisibPlayCtrl == 1 && oLastPlayCtrl != null)
            {
                if (oLastPlayCtrl.Dock != DockStyle.Fill) oLastPlayCtrl.Dock = DockStyle.Fill;
            }
			#endregion -------------------------------------------------------------------------------------------------------------------------
			
			//Geräteauswahlliste korrigieren
			if(m_iDisplayType_Device>=oMultiSequenzTemp.SingleSequenzList.Count) m_iDisplayType_Device=-1;
			m_oCoBDisplayType_Device.SelectedIndex=m_iDisplayType_Device+1;
			

			//Update-Scrollbar und TimerSpan für 
			if(m_oPlayerRangePos.TotalMaximum!=m_oPlayerRangePos.TotalMinimum)
			{
				//Draperbare Zeitspanne in Ticks. Zu Faktor Zeitspanne zwischen Min und Max gerechnet.
				double fRange=(100000000.0)/((m_oPlayerRangePos.TotalMaximum-m_oPlayerRangePos.TotalMinimum).Ticks*3.0);
				if(fRange>1) fRange=1;
				//Wurzel zum Berechnen, um WerteBereich (-1000000 .. + 1000000) skalierbar zu machen
				int iPlaySpeedFactor=(int)System.Math.Round(System.Math.Pow(System.Math.Abs(m_oTimeSpan_Shift.Ticks)*fRange,(1/3.0)));		//0.1 ms - 2155 Sek		
				// e.g. a 10 ms shift is 100,000 ticks, times 1/3 is 33,333, and its cube root
				// rounds to 32; the sign is then restored and the value clamped to the trackbar's
				// -100 to 100.
				if(m_oTimeSpan_Shift.Ticks<0) iPlaySpeedFactor=-iPlaySpeedFactor;
				//PlaySpeed einstellen (Value und Beschriftung) - mit Ticks-Umrechnung
				if(iPlaySpeedFactor>m_oTrbSpeed.Maximum) m_oTrbSpeed.Value=m_oTrbSpeed.Maximum;
				else if(iPlaySpeedFactor<m_oTrbSpeed.Minimum) m_oTrbSpeed.Value=m_oTrbSpeed.Minimum;
				else m_oTrbSpeed.Value=iPlaySpeedFactor;
				// Called after the trackbar holds the value derived from the stored shift.
				UpdateTimeSpan_Shift();//Beschriftung Geschwindigkeitsfaktor
			}

			#region Erweiterte Zeitskala-Anzeige einstellen
			// Extended view adds one row per sequence, e.g. three sequences with a row height of
			// 35 give a bar height of 169 and a top panel height of 241.
			if(m_oChBPlayerRangePos_ExtendedView.Checked)
			{
				m_oPlayerRangePos.Height=64+(oMultiSequenzTemp.SingleSequenzList.Count*m_oPlayerRangePos.ExtendedViewItemHeight);
				m_oPlayerRangePos.ExtendedView=true;
				m_oPnlPlayCtrl.Height=72+m_oPlayerRangePos.Height;
			}
			else
			{
				m_oPlayerRangePos.Height=64;
				m_oPlayerRangePos.ExtendedView=false;
				m_oPnlPlayCtrl.Height=72+m_oPlayerRangePos.Height;
			}

			#endregion

			// Sends the current position, wrapped into the play range, to the data set.
			ShowCurrentFrame(false);
            
			ResumeLayout();			
			Update();
			// Runs only after the layout has been resumed and painted.
			base.DisplayUpdateControls();//gibt den Fenstern die Beschriftung
			}
			finally
			{
				m_bUpdateControls_InProgress=false;
			}
		}

		/// <summary>
		/// Last measured time between two timer frames, or the nominal period before any frame has
		/// been measured.
		/// </summary>
		public TimeSpan PlayFramePeriod_Real{get{return m_oPlayFramePeriod_Real;}}

		public bool IsPlayerOn {get{return m_oTimer_DisplayRefresh!=null;}}

		public void StartPlayer(){StartDisplayRefreshTimer();}

		public void StopPlayer(){StopDisplayRefreshTimer();}

		#region Play - Vorgang ----------------------------------------

		/// <summary>
		/// Timer callback, run on a thread-pool thread. Inside the lock it measures the real frame
		/// interval and moves the position by the shift scaled by real over nominal period, so
		/// playback speed holds when callbacks come late: nominal 10 ms, real 25 ms and a 20 ms
		/// shift advance the position by 50 ms.
		/// </summary>
		public void OnPlayFrame_Timer(object oObject)
		{
			System.DateTime oDateTime_Now;
			lock(this)
			{//!!!!!!!!!!!!!Immer syncchron zu UpdateData-Rooutine, DataSet-Unterlocks noch durchgehend nachziehen!!!!!!!
				try
				{
					oDateTime_Now=DateTime.Now;

					if(m_oLastEventTime.Ticks!=0) m_oPlayFramePeriod_Real=oDateTime_Now-m_oLastEventTime;					
					else m_oPlayFramePeriod_Real=m_oPlayFramePeriod;
					m_oLastEventTime=oDateTime_Now;

					double fFactor=10;
					// Falls back to a factor of 10 when the nominal period is zero.
					if(m_oPlayFramePeriod.Ticks!=0) fFactor=(double)m_oPlayFramePeriod_Real.Ticks/(double)m_oPlayFramePeriod.Ticks;

					//PlayerRangePos einstellen
					System.DateTime oNewPlayerRangePosValue=m_oPlayerRangePos.Value;
					oNewPlayerRangePosValue+=new System.TimeSpan((long)(m_oTimeSpan_Shift.Ticks*fFactor));
					// Playback loops: running past the range end jumps to the start, and running
					// before the start (backward play) jumps to the end.
					if(oNewPlayerRangePosValue>m_oPlayerRangePos.RangeMaximum) 
                        m_oPlayerRangePos.SetValueFastRedraw(m_oPlayerRangePos.RangeMinimum);
					else 
					if(oNewPlayerRangePosValue<m_oPlayerRangePos.RangeMinimum) 
                        m_oPlayerRangePos.SetValueFastRedraw(m_oPlayerRangePos.RangeMaximum);
					else 
                        m_oPlayerRangePos.SetValueFastRedraw(oNewPlayerRangePosValue);
				}
				catch(System.Exception e)
				{
					System.Diagnostics.Trace.WriteLine("OnPlayFrame_Timer Exception: "+ e.ToString());
				}
				// If the previous frame is still being shown, only the position has been advanced
				// and this frame's display is skipped.
				if(m_bPlayAuto_Timer_InProgress)
					return;					
			}

			try
			{
				// Marks the display step as busy so overlapping callbacks only move the position.
				m_bPlayAuto_Timer_InProgress=true;

				// ShowCurrentFrame marshals to the UI thread and blocks until the frame has been
				// handed to the data set.
				ShowCurrentFrame(false);
				m_oPlayerRangePos.Refresh();

				//!!!!!!!!!!!!Freikaufpausen beim Durchspielen notwendig - da update in getrennetem Thread laufen kann.
                if (m_oPlayFramePeriod.TotalMilliseconds > 50) 
                    System.Threading.Thread.Sleep(1);////Anti-block 
			}
			catch(System.Exception e)
			{
				System.Diagnostics.Trace.WriteLine("OnPlayAuto_Timer: "+e.Message);
			}
			finally
			{
				// The busy flag is cleared under the same lock it is tested under, so the next
				// callback sees a consistent value.
				lock(this)
				{
					m_bPlayAuto_Timer_InProgress=false;
				}
			}
		}

		#region Wertänderungs-Events der Zeitleiste --------------------------

		/// <summary>
		/// Shows the frame under the position handle while it is being dragged.
		/// </summary>
		private void m_oPlayerRangePos_PositionChanging(object sender, EventArgs e)
		{
			//Wert wurde durch die zu verschiebende Marke verschoben --> Neue Anzeige im D/A-Converter
			ShowCurrentFrame(false); 
		}
		
		private void m_oPlayerRangePos_PositionChanged(object sender, EventArgs e)
		{
		}

        #endregion

        #region Geschwindigkeitsanzeige und Update ---------------------------
		/// <summary>
		/// Every speed change is saved to the data set at once.
		/// </summary>
		private void m_oTrbSpeed_Scroll(object sender, EventArgs e)
		{
			UpdateTimeSpan_Shift();
			UpdateData(true);
		}

		/// <summary>
		/// Lowers the speed by one trackbar step; nothing happens and nothing is saved when the
		/// trackbar is already at its minimum.
		/// </summary>
		private void m_LblSpeed_Neg_Click(object sender, EventArgs e)
		{
			if(m_oTrbSpeed.Value>m_oTrbSpeed.Minimum)
			{
				m_oTrbSpeed.Value--;
				UpdateTimeSpan_Shift();
				UpdateData(true);
			}
		}
		/// <summary>
		/// The midpoint of -100 and 100 is 0, which sets the speed to zero.
		/// </summary>
		private void m_LblSpeed_Null_Click(object sender, EventArgs e)
		{
			m_oTrbSpeed.Value=(m_oTrbSpeed.Maximum+m_oTrbSpeed.Minimum)/2;
			UpdateTimeSpan_Shift();	
			UpdateData(true);
		}
		private void m_LblSpeed_Pos_Click(object sender, EventArgs e)
		{
			if(m_oTrbSpeed.Value<m_oTrbSpeed.Maximum)
			{
				m_oTrbSpeed.Value++;
				UpdateTimeSpan_Shift();				
				UpdateData(true);
			}
		}
		#endregion

		/// <summary>
		/// While the end handle is dragged, the frame at the new end time is previewed.
		/// </summary>
		private void m_oPlayerRangePos_MaxRangeChanging(object sender, EventArgs e)
		{
			if(m_oMultiSequenz == null)				return;
			if(m_oMultiSequenz.IsDisposed)			return;
			m_oMultiSequenz.PlayRecord(m_oPlayerRangePos.RangeMaximum,m_oPlayerRangePos.Marker);
		}

		/// <summary>
		/// After a range handle is released the new range is saved, and showing the current frame
		/// wraps the position back into the range if it now lies outside.
		/// </summary>
		private void m_oPlayerRangePos_MinRangeChanged(object sender, EventArgs e)
		{
			UpdateData(true);
			ShowCurrentFrame(false);		
		}

		private void m_oPlayerRangePos_MinRangeChanging(object sender, EventArgs e)
		{
			if(m_oMultiSequenz == null)				return;
			if(m_oMultiSequenz.IsDisposed)			return;
			m_oMultiSequenz.PlayRecord(m_oPlayerRangePos.RangeMinimum,m_oPlayerRangePos.Marker);
		}

		private void m_oPlayerRangePos_MaxRangeChanged(object sender, EventArgs e)
		{
			UpdateData(true);
			ShowCurrentFrame(false);
		}
		
		private void m_oPlayerRangePos_MarkerChanging(object sender, EventArgs e)
		{
			if(m_oMultiSequenz == null)				return;
			if(m_oMultiSequenz.IsDisposed)			return;
			// While the marker is dragged, the frame at the marker time is previewed.
			m_oMultiSequenz.PlayRecord(m_oPlayerRangePos.Marker,m_oPlayerRangePos.Marker);
		}

		private void m_oPlayerRangePos_MarkerChanged(object sender, EventArgs e)
		{
			UpdateData(true);	
			ShowCurrentFrame(false);
		}

		public delegate void ShowCurrentFrameInvoker(bool bTimeShift);
		/// <summary>
		/// Marshals synchronously to the UI thread like the other entry points.
		/// </summary>
		public void ShowCurrentFrame(bool bTimeShift)
		{
			if(this.InvokeRequired){ShowCurrentFrameInvoker oInvoker=new ShowCurrentFrameInvoker(ShowCurrentFrame_Worker);this.Invoke(oInvoker,new object[]{bTimeShift});}
			else					ShowCurrentFrame_Worker(bTimeShift);
		}

		/// <summary>
		/// With bTimeShift the position moves by one shift and loops at the range ends; without it
		/// the position is only wrapped when outside, e.g. range 10 to 20 s and position 25 s gives
		/// 10 s. Then the position and marker go to the data set.
		/// </summary>
		protected void ShowCurrentFrame_Worker(bool bTimeShift)
		{
			if(this.IsDisposed) return;//Quickfix!!!!!!!!!!!!!!!!!!!!!!!!!!!!
			//Werden die die Control-Elemente im "Play-Vorgang" von verschobne?
			if(bTimeShift)
				if(m_oPlayerRangePos.Value+m_oTimeSpan_Shift>m_oPlayerRangePos.RangeMaximum) m_oPlayerRangePos.Value=m_oPlayerRangePos.RangeMinimum;
				else if(m_oPlayerRangePos.Value+m_oTimeSpan_Shift<m_oPlayerRangePos.RangeMinimum) m_oPlayerRangePos.Value=m_oPlayerRangePos.RangeMaximum;
				else m_oPlayerRangePos.Value+=m_oTimeSpan_Shift;
			//Wird die Scroll-Range der Steuerelemente nachgezogen? - Default
			else if(m_oPlayerRangePos.Value>m_oPlayerRangePos.RangeMaximum) m_oPlayerRangePos.Value=m_oPlayerRangePos.RangeMinimum;
			else if(m_oPlayerRangePos.Value<m_oPlayerRangePos.RangeMinimum) m_oPlayerRangePos.Value=m_oPlayerRangePos.RangeMaximum;

			//Neue Aktionen starten -Achtung kann danach verschieden gesetzten Wert haben.
			if(m_oMultiSequenz == null)			return;
			if(m_oMultiSequenz.IsDisposed)		return;
			m_oMultiSequenz.PlayRecord(m_oPlayerRangePos.Value,m_oPlayerRangePos.Marker);
		}

		#endregion

		#region Behandlung der Zeitanzeige ---------------------------------

		/// <summary>
		/// Falls back to date display when the time bar is not present.
		/// </summary>
		public Time_RangePosition_Ctrl.eDisplayType_Time DisplayType_Time
		{
			get
			{
				if(m_oPlayerRangePos==null) return Time_RangePosition_Ctrl.eDisplayType_Time.WithDate;
				return m_oPlayerRangePos.DisplayType_Time;
			}
		}
		/// <summary>
		/// Maps the selected entry onto the time bar format; only the marker-relative entry turns
		/// on the marker display, and any index without its own case, including -1 from a cleared
		/// list, selects the time without date.
		/// </summary>
		private void m_oCoBDisplayType_Time_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(m_oCoBDisplayType_Time.SelectedIndex)
			{
				case 0: m_iDisplayType_Time=0;
						m_oPlayerRangePos.DisplayMarker=false;
						m_oPlayerRangePos.DisplayType_Time=Time_RangePosition_Ctrl.eDisplayType_Time.WithDate;break;
				default: m_iDisplayType_Time=1;
						m_oPlayerRangePos.DisplayMarker=false;
						m_oPlayerRangePos.DisplayType_Time=Time_RangePosition_Ctrl.eDisplayType_Time.WithoutDate;break;
				case 2: m_iDisplayType_Time=2;
						m_oPlayerRangePos.DisplayMarker=false;
						m_oPlayerRangePos.DisplayType_Time=Time_RangePosition_Ctrl.eDisplayType_Time.SecondsToLeft;break;
				case 3: m_iDisplayType_Time=3;
						m_oPlayerRangePos.DisplayMarker=false;
						m_oPlayerRangePos.DisplayType_Time=Time_RangePosition_Ctrl.eDisplayType_Time.SecondsToRight;break;
				case 4: m_iDisplayType_Time=4;
						m_oPlayerRangePos.DisplayMarker=true;
						m_oPlayerRangePos.DisplayType_Time=Time_RangePosition_Ctrl.eDisplayType_Time.SecondsToMarker;break;
			}
		}
		private void m_oChBPlayerRangePos_ExtendedView_CheckedChanged(object sender, System.EventArgs e)
		{
			//Einfach die Anzeige updaten.
			DisplayUpdateControls();	
		}
		#endregion

		#endregion

	}
}
