/*
 * Plays back a recorded multi-device sequence inside a tab page. A time range bar holds the start,
 * stop, marker and current position, a toolbar drives play, pause, step, stop, edit and export,
 * and a speed slider sets a signed time step per frame. While playing, a thread-pool timer ticks
 * every 50 ms. Each tick advances the position by that step, scaled by the measured tick interval,
 * jumps to the opposite range end when it passes one, and asks the MultiSequenz to render that
 * time, with GUI work marshalled to the UI thread through Invoke. UpdateData(false) loads the
 * sequence's stored play state into the controls, UpdateData(true) writes it back, and
 * DisplayUpdateControls rebuilds the toolbar state, device list and per-sequence play controls.
 * The control and its MultiSequenz point at each other, and handlers on the parent tab and the
 * device manager are attached and detached as a pair.
 */
#define TRACE
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
//
using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.Interfaces.Gui;
using Zallevia.Common.HelpSupport;
//
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	#region Class Play_ManagerCtrl Definition (Class COK)
	/// <summary>
	/// Class Play_ManagerCtrl - Class Definition for ControlElement
	/// </summary>
	public	class		Play_ManagerCtrl : TabPage_BasicCtrl
	{
		#region Private fields

		/// <summary>
		/// These controls are created and laid out in InitializeComponent; the six toolbar buttons
		/// get their Name values again in the constructor, because InitializeComponent sets each of
		/// them to an empty string.
		/// </summary>
		private System.Windows.Forms.ImageList			m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar			m_oToolBar;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnPlayPause;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnStopPlay;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnExportRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnForward;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnBackward;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnEdit;
		private System.Windows.Forms.Label				m_oLblSpeed_Title;
		private System.Windows.Forms.Label				m_oLblDisplayType;
		private System.Windows.Forms.Panel				m_oPnlPlayCtrl;
		private System.Windows.Forms.Panel				m_oPnlPlayCtrls_AllDevices;
		private System.Windows.Forms.ComboBox			m_oCoBDisplayType_Device;
		private System.Windows.Forms.ComboBox			m_oCoBDisplayType_Time;
		private System.Windows.Forms.TrackBar			m_oTrbSpeed;
		private System.Windows.Forms.CheckBox			m_oChBPlayerRangePos_ExtendedView;
		private System.Windows.Forms.Label				m_LblSpeed_Neg;
		private System.Windows.Forms.Label				m_LblSpeed_Pos;
		private System.Windows.Forms.Label				m_oLblSpeed;
		private System.Windows.Forms.ContextMenu		m_oMnuEdit;
		private System.Windows.Forms.MenuItem			m_oMnuItmRecordResyncTrigger;
		private System.Windows.Forms.MenuItem			m_oMnuItmRecordCut;
		private System.Windows.Forms.Label				m_LblSpeed_Null;

		/// <summary>
		/// Non-null exactly while playback runs; IsPlayerOn, the play/pause button face and the
		/// export button's enabled state are all derived from this reference being set.
		/// </summary>
		protected System.Threading.Timer				m_oTimer_DisplayRefresh = null;
		// Der DispalyRefreshTimer dient zum Weiterschalten der Anzeige
		private DeviceManager							m_oDeviceManager_UsedForEvents = null;

		// Anzeigemodus
		private int										m_iDisplayType_Device = -1;				// -1: Alle Geräte , 0..n: ein Gerät

		// Anzeigemodus
		protected int									m_iDisplayType_Time = 3;					// 0: Absolute Zeit mit Datum, 1: Absolute Zeit , 2: Relative abs Zeit , 3: Relative Zeit , 4: Relative Zeit zu Marker
		/// <summary>
		/// Re-entrancy guard for DisplayUpdateControls_Worker: setting combo box selections there
		/// raises handlers that call back into DisplayUpdateControls, and this flag makes those
		/// nested calls return at once.
		/// </summary>
		protected bool									m_bUpdateControls_InProgress = false;

		private TimeSpan								m_oPlayFramePeriod = new TimeSpan(0,0,0,0,50);				// Zeitintervall, in das die nächsten eFrame hineinpassen sollen (selber einstellen, oder vorher abfragen mit  MultiSequenz.GetRecordDataMaxTime()-oMultiSequenz.GetRecordDataMinTime())
		private TimeSpan								m_oPlayFramePeriod_Real = new TimeSpan(0,0,0,0,50);			// Tatsächliche Zeit zw. den letzten zwei Timer-Events
		/// <summary>
		/// True while a timer tick is rendering its frame; a tick that finds it set still moves the
		/// position but skips the rendering.
		/// </summary>
		private bool									m_bPlayAuto_Timer_InProgress = false;
		/// <summary>
		/// Zero ticks means no previous tick is known, so the next tick takes the nominal frame
		/// period as its measured interval.
		/// </summary>
		private DateTime								m_oLastEventTime = new DateTime(0);							// Zeitpunkt des letzten Timer-Events
		/// <summary>
		/// Signed time step added to the position per nominal frame; negative plays backwards and
		/// zero stands still. It is derived from the speed slider in UpdateTimeSpan_Shift.
		/// </summary>
		private TimeSpan								m_oTimeSpan_Shift = new TimeSpan(0);
		private MultiSequenz							m_oMultiSequenz;
		private System.ComponentModel.IContainer		components;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl m_oPlayerRangePos;

		#endregion

		#region Constructor Destructor

		/// <summary>
		/// Summary description for Play_ManagerCtrl
		/// </summary>
		public Play_ManagerCtrl(PlugInModule_SBOX_M oPlugInModule, MultiSequenz oMultiSequenz)
		{
			// Both arguments are required; the checks run before any field is assigned, so a
			// failed construction leaves the sequence untouched.
			if (oPlugInModule == null) throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule","Play_ManagerCtrl(): Contructor was called with null reference");
			if (oMultiSequenz == null) throw new ArgumentNullException("MultiSequenz oMultiSequenz","Play_ManagerCtrl(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;
			m_oMultiSequenz = oMultiSequenz;

			// Back-link from the sequence to its controller; ReUsePlay_ManagerCtrl moves this link
			// when the control is rebound to another sequence.
			m_oMultiSequenz.Play_ManagerCtrl = this;

			// This call is required by the Windows.Forms designer.
			//
			InitializeComponent();

			// InitializeComponent leaves these names empty, so they are set here to each field's
			// own name.
			m_oBtnPlayPause.Name = "m_oBtnPlayPause";
			m_oBtnStopPlay.Name = "m_oBtnStopPlay";
			m_oBtnExportRecord.Name = "m_oBtnExportRecord";
			m_oBtnForward.Name = "m_oBtnForward";
			m_oBtnBackward.Name = "m_oBtnBackward";
			m_oBtnEdit.Name = "m_oBtnEdit";

			// The five entries must stay in this order, because their indexes 0 to 4 are the
			// values of m_iDisplayType_Time and the cases in
			// m_oCoBDisplayType_Time_SelectedIndexChanged.
			m_oCoBDisplayType_Time.Items.Clear();
			m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item1","Absolut (mit Datum)"));
			m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item2","Absolut (ohne Datum)"));
			m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item3","Absolut (nur Sekunden)"));
			m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item4","Relativ zum Start (nur Sekunden)"));
			m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item5","Relativ zu 0-Marke (nur Sekunden)"));

			m_oTimeSpan_Shift = new TimeSpan(0);

			// Slider range -100 to 100 with 0 as standstill; UpdateTimeSpan_Shift turns the value
			// into a shift proportional to its cube.
			m_oTrbSpeed.Minimum = -100;
			m_oTrbSpeed.Maximum = 100;
			m_oTrbSpeed.Value = 0;
			m_oTrbSpeed.TickFrequency = 10;

			this.Dock = DockStyle.Fill;

			// Add Help
			m_oPlugInModule.AddHelpSupport(this);

			if (m_oPlugInModule != null) m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);

			return;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		~Play_ManagerCtrl()
		{
			// The finalizer passes false, so only the base dispose and the clearing of the two
			// references run, not the timer or handler cleanup.
			Dispose(false);
		}

		#region Component Designer generated code
		/// <summary>
		/// Benutzte Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The timer is stopped and handlers are detached before the base dispose, so no tick
			// or event reaches disposed controls. The finalizer leaves them alone.
			if( disposing )
			{
				StopDisplayRefreshTimer();
				RemoveEventHandlers();

				// If the module reference is gone there is nothing to unregister from, so only a
				// trace line is written.
				if (this.m_oPlugInModule != null)
				{
					m_oPlugInModule.RemoveHelpSupport( this );
					m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in "+this.ToString());
				}
			}

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The references are cleared after the base dispose; the null checks in
			// UpdateData_Worker, DisplayUpdateControls_Worker and the toolbar handlers then make
			// later calls return early.
			base.Dispose( disposing );

			m_oMultiSequenz = null;
			m_oPlugInModule = null;

			return;
		}
		#endregion
		#endregion

		#region Appearance (Tab Text, Icon,  Location and Size)

		/// <summary>
		/// !!! Visuelle Initialisierung!!!!
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Play_ManagerCtrl));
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
			// ImageList m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			this.m_oImgLstToolbar.Images.SetKeyName(0, "");
			this.m_oImgLstToolbar.Images.SetKeyName(1, "");
			this.m_oImgLstToolbar.Images.SetKeyName(2, "");
			this.m_oImgLstToolbar.Images.SetKeyName(3, "");
			this.m_oImgLstToolbar.Images.SetKeyName(4, "");
			this.m_oImgLstToolbar.Images.SetKeyName(5, "");
			this.m_oImgLstToolbar.Images.SetKeyName(6, "");
			// 
			// ToolBar m_oToolBar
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
			this.m_oToolBar.Location = new System.Drawing.Point(1, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(410, 57);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.TabStop = true;
			this.m_oToolBar.Wrappable = false;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// ToolBarButton m_oBtnBackward
			// 
			this.m_oBtnBackward.ImageIndex = 4;
			this.m_oBtnBackward.Name = "";
			this.m_oBtnBackward.Text = "Schritt";
			// 
			// ToolBarButton m_oBtnPlayPause
			// 
			this.m_oBtnPlayPause.ImageIndex = 0;
			this.m_oBtnPlayPause.Name = "";
			this.m_oBtnPlayPause.Text = "Start";
			// 
			// ToolBarButton m_oBtnForward
			// 
			this.m_oBtnForward.ImageIndex = 5;
			this.m_oBtnForward.Name = "";
			this.m_oBtnForward.Text = "Schritt";
			// 
			// ToolBarButton m_oBtnStopPlay
			// 
			this.m_oBtnStopPlay.ImageIndex = 2;
			this.m_oBtnStopPlay.Name = "";
			this.m_oBtnStopPlay.Text = "Stop";
			// 
			// ToolBarButton m_oBtnEdit
			// 
			this.m_oBtnEdit.DropDownMenu = this.m_oMnuEdit;
			this.m_oBtnEdit.ImageIndex = 6;
			this.m_oBtnEdit.Name = "";
			this.m_oBtnEdit.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_oBtnEdit.Text = "Bearbeiten";
			// 
			// ContextMenu m_oMnuEdit
			// 
			this.m_oMnuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_oMnuItmRecordResyncTrigger,
																					   this.m_oMnuItmRecordCut});
			// 
			// MenuItem m_oMnuItmRecordResyncTrigger
			// 
			this.m_oMnuItmRecordResyncTrigger.Index = 0;
			this.m_oMnuItmRecordResyncTrigger.Text = "Ein-Trigger Zeitresynchronisierung";
			this.m_oMnuItmRecordResyncTrigger.Click += new System.EventHandler(this.m_oMnuItmRecordResyncTrigger_Click);
			// 
			// MenuItem m_oMnuItmRecordCut
			// 
			this.m_oMnuItmRecordCut.Index = 1;
			this.m_oMnuItmRecordCut.Text = "Aufnahme kürzen auf Start- und Endemarke ";
			this.m_oMnuItmRecordCut.Click += new System.EventHandler(this.m_oMnuItmRecordCut_Click);
			// 
			// ToolBarButton m_oBtnExportRecord
			// 
			this.m_oBtnExportRecord.ImageIndex = 3;
			this.m_oBtnExportRecord.Name = "";
			this.m_oBtnExportRecord.Text = "Exportieren";
			// 
			// Panel m_oPnlPlayCtrl
			// 
			this.m_oPnlPlayCtrl.AutoScroll = true;
			this.m_oPnlPlayCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlPlayCtrl.Controls.Add(this.m_LblSpeed_Pos);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_LblSpeed_Neg);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_LblSpeed_Null);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oChBPlayerRangePos_ExtendedView);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oPlayerRangePos);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oCoBDisplayType_Device);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oToolBar);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oLblDisplayType);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oLblSpeed_Title);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oCoBDisplayType_Time);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oTrbSpeed);
			this.m_oPnlPlayCtrl.Controls.Add(this.m_oLblSpeed);
			this.m_oPnlPlayCtrl.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlPlayCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlPlayCtrl.Name = "m_oPnlPlayCtrl";
			this.m_oPnlPlayCtrl.Size = new System.Drawing.Size(849, 136);
			this.m_oPnlPlayCtrl.TabIndex = 0;
			// 
			// Label m_LblSpeed_Pos
			// 
			this.m_LblSpeed_Pos.Location = new System.Drawing.Point(551, 48);
			this.m_LblSpeed_Pos.Name = "m_LblSpeed_Pos";
			this.m_LblSpeed_Pos.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Pos.TabIndex = 5;
			this.m_LblSpeed_Pos.Text = "+";
			this.m_LblSpeed_Pos.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Pos.Click += new System.EventHandler(this.m_LblSpeed_Pos_Click);
			// 
			// Label m_LblSpeed_Neg
			// 
			this.m_LblSpeed_Neg.Location = new System.Drawing.Point(413, 48);
			this.m_LblSpeed_Neg.Name = "m_LblSpeed_Neg";
			this.m_LblSpeed_Neg.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Neg.TabIndex = 3;
			this.m_LblSpeed_Neg.Text = "-";
			this.m_LblSpeed_Neg.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Neg.Click += new System.EventHandler(this.m_LblSpeed_Neg_Click);
			// 
			// Label m_LblSpeed_Null
			// 
			this.m_LblSpeed_Null.Location = new System.Drawing.Point(485, 48);
			this.m_LblSpeed_Null.Name = "m_LblSpeed_Null";
			this.m_LblSpeed_Null.Size = new System.Drawing.Size(16, 16);
			this.m_LblSpeed_Null.TabIndex = 4;
			this.m_LblSpeed_Null.Text = "0";
			this.m_LblSpeed_Null.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_LblSpeed_Null.Click += new System.EventHandler(this.m_LblSpeed_Null_Click);
			// 
			// CheckBox m_oChBPlayerRangePos_ExtendedView
			// 
			this.m_oChBPlayerRangePos_ExtendedView.Location = new System.Drawing.Point(628, 48);
			this.m_oChBPlayerRangePos_ExtendedView.Name = "m_oChBPlayerRangePos_ExtendedView";
			this.m_oChBPlayerRangePos_ExtendedView.Size = new System.Drawing.Size(208, 16);
			this.m_oChBPlayerRangePos_ExtendedView.TabIndex = 9;
			this.m_oChBPlayerRangePos_ExtendedView.Text = "Erweiterte Zeitleiste anzeigen";
			this.m_oChBPlayerRangePos_ExtendedView.CheckedChanged += new System.EventHandler(this.m_oChBPlayerRangePos_ExtendedView_CheckedChanged);
			// 
			// Time_RangePosition_Ctrl m_oPlayerRangePos
			// 
			this.m_oPlayerRangePos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPlayerRangePos.DisplayMarker = true;
			this.m_oPlayerRangePos.DisplayRangeText = true;
			this.m_oPlayerRangePos.DisplayType_Time = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithoutDate;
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
			this.m_oPlayerRangePos.Orientation = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eRangeBarOrientation.horizontal;
			this.m_oPlayerRangePos.RangeMaximum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.RangeMinimum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.ScaleOrientation = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.eTopBottomOrientation.bottom;
			this.m_oPlayerRangePos.Size = new System.Drawing.Size(845, 64);
			this.m_oPlayerRangePos.TabIndex = 10;
			this.m_oPlayerRangePos.TimeSpan_ScrollStep = System.TimeSpan.Parse("00:00:00.0010000");
			this.m_oPlayerRangePos.TotalMaximum = new System.DateTime(2005, 4, 18, 0, 0, 0, 1);
			this.m_oPlayerRangePos.TotalMinimum = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.Value = new System.DateTime(2005, 4, 18, 0, 0, 0, 0);
			this.m_oPlayerRangePos.ValueColor = System.Drawing.SystemColors.Control;
			this.m_oPlayerRangePos.ValueChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oPlayerRangePos_PositionChanged);
			this.m_oPlayerRangePos.ValueChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.ValueChangedEventHandler(this.m_oPlayerRangePos_PositionChanging);
			this.m_oPlayerRangePos.MinRangeChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MinRangeChangedEventHandler(this.m_oPlayerRangePos_MinRangeChanged);
			this.m_oPlayerRangePos.MinRangeChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MinRangeChangedEventHandler(this.m_oPlayerRangePos_MinRangeChanging);
			this.m_oPlayerRangePos.MaxRangeChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MaxRangeChangedEventHandler(this.m_oPlayerRangePos_MaxRangeChanged);
			this.m_oPlayerRangePos.MaxRangeChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MaxRangeChangedEventHandler(this.m_oPlayerRangePos_MaxRangeChanging);
			this.m_oPlayerRangePos.MarkerChanged += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MarkerChangedEventHandler(this.m_oPlayerRangePos_MarkerChanged);
			this.m_oPlayerRangePos.MarkerChanging += new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Time_RangePosition_Ctrl.MarkerChangedEventHandler(this.m_oPlayerRangePos_MarkerChanging);
			// 
			// ComboBox m_oCoBDisplayType_Device
			// 
			this.m_oCoBDisplayType_Device.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDisplayType_Device.Location = new System.Drawing.Point(628, 0);
			this.m_oCoBDisplayType_Device.Name = "m_oCoBDisplayType_Device";
			this.m_oCoBDisplayType_Device.Size = new System.Drawing.Size(216, 21);
			this.m_oCoBDisplayType_Device.TabIndex = 7;
			this.m_oCoBDisplayType_Device.SelectedIndexChanged += new System.EventHandler(this.m_oCoBDisplayType_Device_SelectedIndexChanged);
			// 
			// Label m_oLblDisplayType
			// 
			this.m_oLblDisplayType.Location = new System.Drawing.Point(564, 0);
			this.m_oLblDisplayType.Name = "m_oLblDisplayType";
			this.m_oLblDisplayType.Size = new System.Drawing.Size(64, 16);
			this.m_oLblDisplayType.TabIndex = 6;
			this.m_oLblDisplayType.Text = "Anzeige:";
			// 
			// Label m_oLblSpeed_Title
			// 
			this.m_oLblSpeed_Title.Location = new System.Drawing.Point(421, 0);
			this.m_oLblSpeed_Title.Name = "m_oLblSpeed_Title";
			this.m_oLblSpeed_Title.Size = new System.Drawing.Size(96, 16);
			this.m_oLblSpeed_Title.TabIndex = 1;
			this.m_oLblSpeed_Title.Text = "Geschwindigkeit:";
			// 
			// ComboBox m_oCoBDisplayType_Time
			// 
			this.m_oCoBDisplayType_Time.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDisplayType_Time.Location = new System.Drawing.Point(628, 24);
			this.m_oCoBDisplayType_Time.Name = "m_oCoBDisplayType_Time";
			this.m_oCoBDisplayType_Time.Size = new System.Drawing.Size(216, 21);
			this.m_oCoBDisplayType_Time.TabIndex = 8;
			this.m_oCoBDisplayType_Time.SelectedIndexChanged += new System.EventHandler(this.m_oCoBDisplayType_Time_SelectedIndexChanged);
			// 
			// TrackBar m_oTrbSpeed
			// 
			this.m_oTrbSpeed.AutoSize = false;
			this.m_oTrbSpeed.LargeChange = 1;
			this.m_oTrbSpeed.Location = new System.Drawing.Point(413, 16);
			this.m_oTrbSpeed.Maximum = 100;
			this.m_oTrbSpeed.Minimum = -100;
			this.m_oTrbSpeed.Name = "m_oTrbSpeed";
			this.m_oTrbSpeed.Size = new System.Drawing.Size(160, 32);
			this.m_oTrbSpeed.TabIndex = 2;
			this.m_oTrbSpeed.TickFrequency = 10;
			this.m_oTrbSpeed.Scroll += new System.EventHandler(this.m_oTrbSpeed_Scroll);
			// 
			// Label m_oLblSpeed
			// 
			this.m_oLblSpeed.Location = new System.Drawing.Point(517, 0);
			this.m_oLblSpeed.Name = "m_oLblSpeed";
			this.m_oLblSpeed.Size = new System.Drawing.Size(48, 16);
			this.m_oLblSpeed.TabIndex = 1;
			this.m_oLblSpeed.Text = "--";
			// 
			// Panel m_oPnlPlayCtrls_AllDevices
			// 
			this.m_oPnlPlayCtrls_AllDevices.AutoScroll = true;
			this.m_oPnlPlayCtrls_AllDevices.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlPlayCtrls_AllDevices.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlPlayCtrls_AllDevices.Location = new System.Drawing.Point(0, 136);
			this.m_oPnlPlayCtrls_AllDevices.Name = "m_oPnlPlayCtrls_AllDevices";
			this.m_oPnlPlayCtrls_AllDevices.Size = new System.Drawing.Size(849, 368);
			this.m_oPnlPlayCtrls_AllDevices.TabIndex = 1;
			// 
			// Play_ManagerCtrl
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.m_oPnlPlayCtrls_AllDevices);
			this.Controls.Add(this.m_oPnlPlayCtrl);
			this.Name = "Play_ManagerCtrl";
			this.Size = new System.Drawing.Size(849, 504);
			this.Load += new System.EventHandler(this.PlayCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.PlayCtrl_VisibleChanged);
			this.m_oPnlPlayCtrl.ResumeLayout(false);
			this.m_oPnlPlayCtrl.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_oTrbSpeed)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// The sequence this control currently plays; it changes only in ReUsePlay_ManagerCtrl and
		/// becomes null after Dispose.
		/// </summary>
		public MultiSequenz MultiSequenz { get { return m_oMultiSequenz; } }

		/// <summary>
		/// Rebinds this control to another MultiSequenz instead of building a new one. It returns
		/// false and changes nothing when the new sequence is null or already bound here, and true
		/// once the control has been rehomed under oParent and reloaded.
		/// </summary>
		public bool ReUsePlay_ManagerCtrl(MultiSequenz oMultiSequenz_New, System.Windows.Forms.Control oParent)
		{
			MultiSequenz oMultiSequenz_Old = m_oMultiSequenz;

			if (oMultiSequenz_New == null || oMultiSequenz_Old == oMultiSequenz_New) return false;

			// Playback is paused for the swap and resumed at the end only if it was running
			// before.
			bool bTimerWasRunning = (m_oTimer_DisplayRefresh != null);
			StopDisplayRefreshTimer();

			this.SuspendLayout();
			// Handlers must be removed while Parent is still the old parent, because
			// RemoveEventHandlers unsubscribes from this.Parent's events; changing Parent first
			// would leave the old subscriptions in place.
			RemoveEventHandlers();

			// Any other controller already linked to the new sequence is disposed, so that only
			// this one remains linked to it.
			if (oMultiSequenz_New.Play_ManagerCtrl != null)
			{
				oMultiSequenz_New.Play_ManagerCtrl.Dispose();
				oMultiSequenz_New.Play_ManagerCtrl = null;
				System.Diagnostics.Trace.WriteLine("ReUsePlay_ManagerCtrl : Found existing Play_ManagerCtrl in oMultiSequenz_New !! Mem Leak ?!");
			}
			m_oMultiSequenz = oMultiSequenz_New;
			oMultiSequenz_New.Play_ManagerCtrl = this;

			// The old sequence drops its link so it no longer refers to this control.
			if (oMultiSequenz_Old != null) oMultiSequenz_Old.Play_ManagerCtrl = null;

			// oParent must not be null, since its Controls collection is read right after.
			Parent = oParent;
			if (!oParent.Controls.Contains(this))  oParent.Controls.Add(this);

			// Subscribes to the new parent's tab events and to the new sequence's device manager.
			AddEventHandlers();
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);

			// Start and stop both at zero ticks count as never set, so the play range defaults to
			// the full recorded span of the new sequence.
			if ( m_oMultiSequenz.Play_StopTime.Ticks == 0 && m_oMultiSequenz.Play_StartTime.Ticks == 0 )
			{
				m_oMultiSequenz.Play_StartTime = m_oPlayerRangePos.TotalMinimum;
				m_oMultiSequenz.Play_StopTime  = m_oPlayerRangePos.TotalMaximum;
			}
			UpdateData(false);

			// Alte Sequenzen bereinigen
			if (oMultiSequenz_Old != null)
			{
				// The old sequence's per-sequence play controls are deleted, since only the new
				// sequence's controls are shown from now on.
				int iSequenzCount = oMultiSequenz_Old.SingleSequenzList.Count;
				for (int iSeqIndex = 0; iSeqIndex < iSequenzCount; iSeqIndex++)
				{
					SingleSequenz oSingleSequenz = oMultiSequenz_Old.SingleSequenzList[iSeqIndex];
					if (oSingleSequenz != null)
					{
						oSingleSequenz.DeletePlayCtrl();
					}
 				}
				oMultiSequenz_Old.Play_ManagerCtrl = null;
			}

			this.ResumeLayout();
			// AddEventHandlers stopped the timer through RemoveEventHandlers, so it is restarted
			// here only when playback was running before the swap.
			if (bTimerWasRunning) StartDisplayRefreshTimer();
			DisplayUpdateControls();

			return true;
		}

		#region AppearanceEvents ( Language ...)

		/// <summary>
		/// Reaction on Language changes:
		/// TabPage is selected and should be displayed.Update appearance!
		/// </summary>
		public virtual void OnLanguageChanged( System.Object sender, System.EventArgs e)
		{
			// Raised by the plug-in module; all visible texts are fetched again in the new
			// language.
			Translate();
		}
		
		//-----Fields ---------------------------

		protected void Translate()
		{
			// Without a module nothing is translated and the current texts stay.
			if ( PlugInModule != null )
			{
				m_oBtnBackward.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnBackward"	,"Schritt");
				m_oBtnPlayPause.Text		= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Start"	,"Start");
				m_oBtnForward.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnForward"	,"Schritt");
				m_oBtnStopPlay.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnStopPlay"	,"Stop");
				m_oBtnEdit.Text				= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnEdit"		,"Bearbeiten");
				m_oBtnExportRecord.Text		= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnExportRecord"		,"Exportieren");
				// The toolbar is laid out again after the button texts change.
				m_oToolBar.PerformLayout();

				m_oLblSpeed_Title.Text = PlugInModule.Translate("Play_ManagerCtrl.m_oLblSpeed","Geschw. Faktor:");
				m_oLblDisplayType.Text = PlugInModule.Translate("Play_ManagerCtrl.m_oLblDisplayType","Anzeige:");

				m_oMnuItmRecordResyncTrigger.Text	= PlugInModule.Translate("Play_ManagerCtrl.m_oMnuItmRecordResyncTrigger", "Ein-Trigger Zeitresynchronisierung");
				m_oMnuItmRecordCut.Text				= PlugInModule.Translate("Play_ManagerCtrl.m_oMnuItmRecordCut", "Aufnahme kürzen auf Start- und Endemarke");

				// Items.Clear resets the selection, so the old index is saved and restored if it
				// is still within the five rebuilt entries.
				int iOldTimeFormat_Index = m_oCoBDisplayType_Time.SelectedIndex;

				m_oCoBDisplayType_Time.Items.Clear();
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item1","Absolut (mit Datum)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item2","Absolut (ohne Datum)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item3","Absolut (nur Sekunden)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item4","Relativ zum Start (nur Sekunden)"));
				m_oCoBDisplayType_Time.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Time_Item5","Relativ zu 0-Marke (nur Sekunden)"));

				if ( iOldTimeFormat_Index >= 0 && iOldTimeFormat_Index < m_oCoBDisplayType_Time.Items.Count )	m_oCoBDisplayType_Time.SelectedIndex = iOldTimeFormat_Index;

				m_oChBPlayerRangePos_ExtendedView.Text	= PlugInModule.Translate("Play_ManagerCtrl.m_oChBPlayerRangePos_ExtendedView","Erweiterte Zeitleiste anzeigen");

				DisplayUpdateControls();
			}
		}

		#endregion

		#region Preferences

		/// <summary>
		/// TabPage ist selektiert und wird angezeigt. Aktualisieren der Anzeige
		/// </summary>
		protected override void OnTabPageSelected(object sender, System.EventArgs e)
		{
			// Selecting this tab also makes its sequence the selected one in the module's sequence
			// archive before the display is refreshed.
			if (MultiSequenz != null && PlugInModule != null && PlugInModule.MultiSequenzArchive != null) PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = MultiSequenz;
			DisplayUpdateControls();
			base.OnTabPageSelected (sender, e);
		}


		/// <summary>
		/// Both preference overrides are empty, so no player setting is stored or loaded through
		/// them.
		/// </summary>
		public override void LoadPreferences(String strFamilyPath)
		{

		}



		public override void SavePreferences(String strFamilyPath)
		{

		}

		// Verarbeitung der Visibility Änderung, um Live-Update der Anzeig beim Laden zu ermöglichen
		private void PlayCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// Hiding the control stops playback; showing it again only redraws and does not
			// restart the timer.
			if (this.Visible)
			{
				DisplayUpdateControls();
			}
			else
			{
				StopDisplayRefreshTimer();
			}
		}

		#endregion

		#region Update Data
		
		#region Event handling

		/// <summary>
		/// RemoveEventHandlers runs first so repeated calls never subscribe twice; as a side effect
		/// it also stops the playback timer.
		/// </summary>
		public void AddEventHandlers()
		{
			// Event an Device koppeln damit beim Schließen richtig aufgeräumt werden kann
			RemoveEventHandlers();
			// The parent's events are found by name through reflection, so any parent type works,
			// and any of the three events the parent lacks is simply not subscribed.
			if (this.Parent != null)
			{
				System.Reflection.EventInfo oEvent_TabSelectedIndexChanged = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent_TabSelectedIndexChanged != null)
				{
					oEvent_TabSelectedIndexChanged.AddEventHandler(this.Parent, new System.EventHandler(this.OnSelectedIndexChanged));
				}
				System.Reflection.EventInfo oEvent_TabPageSelected = this.Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent_TabPageSelected != null)
				{
					oEvent_TabPageSelected.AddEventHandler(this.Parent, new System.EventHandler(this.OnTabPageSelected));
				}
				System.Reflection.EventInfo oEvent_TabPageDeSelected = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent_TabPageDeSelected != null)
				{
					oEvent_TabPageDeSelected.AddEventHandler(this.Parent, new System.EventHandler(this.OnTabPageDeSelected));
				}
			}
			if (m_oMultiSequenz != null)
			{
				if (m_oMultiSequenz.DeviceManager != null)
				{
					// The manager actually subscribed is kept, so unsubscribing later reaches the
					// same object even if the sequence's DeviceManager has changed meanwhile.
					m_oDeviceManager_UsedForEvents = m_oMultiSequenz.DeviceManager;
					// Ereigniss dem SensorCtrl mitteilen
					m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork += new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
					m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork += new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
					m_oDeviceManager_UsedForEvents.NetworkListChanged += new DeviceManagerEventHandler(this.OnNetworkListChanged);
				}
			}
		}

		/// <summary>
		/// Event Handler entfernen
		/// </summary>
		public void RemoveEventHandlers()
		{
			// Stopping the timer here means every handler reset also ends playback.
			StopDisplayRefreshTimer();
			// Device Events entfernen
			if (this.Parent != null)
			{
				System.Reflection.EventInfo oEvent_TabSelectedIndexChanged = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (oEvent_TabSelectedIndexChanged != null)
				{
					// A new delegate instance removes the earlier subscription because delegates
					// compare equal by target and method.
					oEvent_TabSelectedIndexChanged.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnSelectedIndexChanged));
				}
				System.Reflection.EventInfo oEvent_TabPageSelected = this.Parent.GetType().GetEvent("TabPageSelected");
				if (oEvent_TabPageSelected != null)
				{
					oEvent_TabPageSelected.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnTabPageSelected));
				}
				System.Reflection.EventInfo oEvent_TabPageDeSelected = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (oEvent_TabPageDeSelected != null)
				{
					oEvent_TabPageDeSelected.RemoveEventHandler(this.Parent, new System.EventHandler(this.OnTabPageDeSelected));
				}
			}
			if (m_oDeviceManager_UsedForEvents != null)
			{
				// Ereigniss dem SensorCtrl mitteilen
				m_oDeviceManager_UsedForEvents.DeviceRemovedFromNetwork -= new DeviceManagerEventHandler(this.OnDeviceRemovedFromNetwork);
				m_oDeviceManager_UsedForEvents.DeviceAddedToNetwork -= new DeviceManagerEventHandler(this.OnDeviceAddedToNetwork);
				m_oDeviceManager_UsedForEvents.NetworkListChanged -= new DeviceManagerEventHandler(this.OnNetworkListChanged);

				// Cleared so a second call finds nothing left to detach.
				m_oDeviceManager_UsedForEvents = null;
			}
		}

		#endregion

		// Laden bei Initialisierung der Applikation
		private void PlayCtrl_Load(object sender, System.EventArgs e)
		{
			// Order on first load: translate texts, subscribe, take the scale from the sequence,
			// default the play range, then load the stored play state into the controls.
			Translate();
			AddEventHandlers();

			// PlayerRangePos soll die Scalen-Werte aus der MultiSequenz entnehmen
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);

			// As in ReUsePlay_ManagerCtrl, start and stop both at zero mean the range was never
			// set, so it spans the whole recording.
			if ( m_oMultiSequenz.Play_StopTime.Ticks == 0 && m_oMultiSequenz.Play_StartTime.Ticks == 0 )
			{
				m_oMultiSequenz.Play_StartTime = m_oPlayerRangePos.TotalMinimum;
				m_oMultiSequenz.Play_StopTime  = m_oPlayerRangePos.TotalMaximum;
			}
			
			UpdateData(false);
		}


		/// <summary>
		/// Direction flag: true copies control state into the sequence, false loads the sequence's
		/// state into the controls and redraws.
		/// </summary>
		public virtual void UpdateData( bool saveandvalidate )
		{
			// Invoker , da im separaten Thread GUI-Updates nicht möglich sind (C#-typisch !)
			if ( this.InvokeRequired )
			{
				UpdateDataInvoker  myUpdateData = new UpdateDataInvoker( UpdateData_Worker );
				object[] param = new object[1] { saveandvalidate };
				// Invoke blocks the calling thread until the worker has run on the UI thread.
				this.Invoke( myUpdateData, param );
			}
			// Direktmethode
			else UpdateData_Worker(saveandvalidate);
		}

		protected delegate void UpdateDataInvoker(bool saveandvalidate);


		protected void UpdateData_Worker(bool saveandvalidate)
		{
			// A missing or disposed sequence leaves everything as it is.
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;

			if ( saveandvalidate )
			{
				m_oMultiSequenz.Play_StartTime					= m_oPlayerRangePos.RangeMinimum;
				m_oMultiSequenz.Play_StopTime					= m_oPlayerRangePos.RangeMaximum;
				m_oMultiSequenz.Play_MarkerTime					= m_oPlayerRangePos.Marker;
				m_oMultiSequenz.Play_SpeedShift_TimeSpan		= m_oTimeSpan_Shift;
				// The stored device index keeps -1 for all devices, matching
				// m_iDisplayType_Device.
				m_oMultiSequenz.Play_SelectedSingleSequenzIndex	= m_iDisplayType_Device;
			}
			else
			{
				// Loading sets the scale bounds from the recorded data, then the play range,
				// marker and position from the sequence's stored play state.
				m_oPlayerRangePos.TotalMaximum		= m_oMultiSequenz.GetRecordData_MaxTime();
				m_oPlayerRangePos.TotalMinimum		= m_oMultiSequenz.GetRecordData_MinTime();
				m_oPlayerRangePos.RangeMaximum		= m_oMultiSequenz.Play_StopTime;
				m_oPlayerRangePos.RangeMinimum		= m_oMultiSequenz.Play_StartTime;
				m_oPlayerRangePos.Marker			= m_oMultiSequenz.Play_MarkerTime;

				m_oPlayerRangePos.Value				= m_oMultiSequenz.Play_CurrentTime;
				// The stored position is kept inside start and stop: with start 10 s and stop 20
				// s, a stored 25 s becomes 20 s and 5 s becomes 10 s.
				if ( m_oPlayerRangePos.Value < m_oMultiSequenz.Play_StartTime )	m_oPlayerRangePos.Value = m_oMultiSequenz.Play_StartTime;
				else
				{
					if ( m_oPlayerRangePos.Value > m_oMultiSequenz.Play_StopTime )	m_oPlayerRangePos.Value = m_oMultiSequenz.Play_StopTime;
				}

				m_oTimeSpan_Shift					= m_oMultiSequenz.Play_SpeedShift_TimeSpan;
				m_iDisplayType_Device				= m_oMultiSequenz.Play_SelectedSingleSequenzIndex;

				DisplayUpdateControls();
			}

			return;
		}
		
		#endregion

		#region Play control and Display

		/// <summary>
		/// Combo index 0 means all devices (-1); index k shows only sequence k-1.
		/// </summary>
		private void m_oCoBDisplayType_Device_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;

			int iOldDeviceIndex = m_iDisplayType_Device;
			m_iDisplayType_Device = m_oCoBDisplayType_Device.SelectedIndex - 1;
			// An index beyond the sequence list falls back to all devices and resets the combo to
			// entry 0.
			if ( m_iDisplayType_Device >= m_oMultiSequenz.SingleSequenzList.Count )
			{
				m_iDisplayType_Device = -1;
				m_oCoBDisplayType_Device.SelectedIndex = m_iDisplayType_Device + 1;
			}

			// Only a real change saves and redraws; when DisplayUpdateControls sets the same index
			// again, this check ends the call chain.
			if ( iOldDeviceIndex != m_iDisplayType_Device )
			{
				UpdateData(true);
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Selektierung eines anderen device/opentask in temselben Tabpage
		/// </summary>
		protected override void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Another entry selected in the parent tab control: playback stops and the current
			// play state is saved to the sequence.
			base.OnSelectedIndexChanged (sender, e);

			StopDisplayRefreshTimer();
			UpdateData(true);
			DisplayUpdateControls();
		}

		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Play/pause toggles on whether the timer exists.
			if( e.Button == m_oBtnPlayPause)											// Knopf "Anhalten oder Starten"
			{
				if (m_oTimer_DisplayRefresh == null)
				{
					// Playback starts only on a non-empty range; with RangeMinimum equal to
					// RangeMaximum nothing happens.
					if (m_oPlayerRangePos.RangeMinimum < m_oPlayerRangePos.RangeMaximum) StartDisplayRefreshTimer();
				}
				else
				{
					StopDisplayRefreshTimer();
					// Pausing writes position range, marker, shift and device choice back to the
					// sequence.
					UpdateData(true);
				}
				DisplayUpdateControls();
			}
			else if( e.Button == m_oBtnBackward)										// Knopf "Einzelbild Rueckwaerts"
			{
				if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
				// Steps to the previous time that has record data, then clamps it to the play
				// range: with the range at 10 s to 20 s and a previous record at 8 s, the position
				// goes to 10 s.
				DateTime oTime = m_oMultiSequenz.GetRecordData_PreviousExistingTime( m_oPlayerRangePos.Value );
				if ( oTime < m_oPlayerRangePos.RangeMinimum )	oTime = m_oPlayerRangePos.RangeMinimum;
				if ( oTime > m_oPlayerRangePos.RangeMaximum )	oTime = m_oPlayerRangePos.RangeMaximum;
				m_oPlayerRangePos.Value = oTime;
				ShowCurrentFrame(false);
			}
			else if( e.Button == m_oBtnForward)											// Knopf "Einzelbild Vorwaerts"
			{
				if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
				// Same as the backward step, using the next time that has record data.
				DateTime oTime = m_oMultiSequenz.GetRecordData_NextExistingTime( m_oPlayerRangePos.Value );
				if ( oTime < m_oPlayerRangePos.RangeMinimum )	oTime = m_oPlayerRangePos.RangeMinimum;
				if ( oTime > m_oPlayerRangePos.RangeMaximum )	oTime = m_oPlayerRangePos.RangeMaximum;
				m_oPlayerRangePos.Value = oTime;
				ShowCurrentFrame(false);
			}
			else if( e.Button == m_oBtnStopPlay)										// Knopf "Stop"
			{
				StopDisplayRefreshTimer();
				// Stop rewinds to the range start and saves that state to the sequence.
				m_oPlayerRangePos.Value = m_oPlayerRangePos.RangeMinimum;
				UpdateData(true);
				DisplayUpdateControls();
			}
			else if( e.Button == m_oBtnEdit)											// Knopf "Bearbeiten"
			{
				// The edit button's drop-down menu is opened explicitly, anchored at the lower
				// left corner of the button's rectangle.
				System.Windows.Forms.Menu oEdit = this.m_oBtnEdit.DropDownMenu;
				if (oEdit != null)
				{
					ContextMenu oMnu = oEdit.GetContextMenu();
					if (oMnu != null)
					{
						int index = m_oToolBar.Buttons.IndexOf(m_oBtnEdit);
						if (index >= 0 && index < m_oToolBar.Buttons.Count)
						{
							Point pt = new Point(m_oToolBar.Buttons[index].Rectangle.Left, m_oToolBar.Buttons[index].Rectangle.Bottom);
							oMnu.Show(m_oToolBar, pt);
						}
					}
				}
			}
			else if (e.Button == m_oBtnExportRecord)
			{
				if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;

				// The timer is stopped while the modal export dialog is open and restarted
				// afterwards only if it was running.
				bool DisplayRefreshTimer_WasRunning = (m_oTimer_DisplayRefresh != null);
				StopDisplayRefreshTimer();

				// The export uses the same speed factor as the player, which is shift / frame
				// period, with the shift's sign (negative is backwards). It stays 0 if the period is zero.
				double dShiftFactor = 0;				// Der Export verwendet die PlayerGeschwindigkeitseinstellung (Shift Faktor)
				if ( m_oPlayFramePeriod.TotalMilliseconds != 0 )
				{
					// Example: a shift of 18 ms and the 50 ms frame period give a factor of 0.36.
					dShiftFactor = (double) m_oTimeSpan_Shift.TotalMilliseconds / (double) m_oPlayFramePeriod.TotalMilliseconds;
				}

				ExportProperties_Dlg oExportProperties_Dlg = new ExportProperties_Dlg(this.PlugInModule,this.MultiSequenz,false,true,dShiftFactor);
				// The dialog starts with the same device and time format as the player.
				oExportProperties_Dlg.DisplayType_Device = m_iDisplayType_Device;
				oExportProperties_Dlg.DisplayType_Time = this.DisplayType_Time;
				oExportProperties_Dlg.ShowDialog();

				if (DisplayRefreshTimer_WasRunning) StartDisplayRefreshTimer();
				DisplayUpdateControls();
			}
		}

		private void m_oMnuItmRecordResyncTrigger_Click(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			// After the data changes the range bar takes its scale from the sequence again before
			// the redraw.
			m_oMultiSequenz.ResyncRecordData_OneTrigger();
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);
			DisplayUpdateControls();
		}

		private void m_oMnuItmRecordCut_Click(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			// The recording is cut by the sequence itself; the range bar's scale is then rebuilt
			// from the shortened data.
			m_oMultiSequenz.CutRecordData_ToStartStop();

			// Scalenwerte ändern
			m_oPlayerRangePos.Initialize(m_oMultiSequenz);

			DisplayUpdateControls();
		}

		/// <summary>
		/// Aktualisieren nur durch Windows-Event
		/// </summary>
		public override void DisplayUpdateControls()
		{
			// Invoker , da im separaten Thread GUI-Updates nicht möglich sind (C#-typisch !)
			if ( this.InvokeRequired ) this.Invoke(new System.Windows.Forms.MethodInvoker(DisplayUpdateControls_Worker));
			// Direktmethode
			else DisplayUpdateControls_Worker();
		}

		/// <summary>
		/// Rebuilds all controls from the current state on the UI thread; a call arriving while
		/// another is in progress returns after a 1 ms sleep without doing anything.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
			if ( m_bUpdateControls_InProgress )
			{
				Thread.Sleep(1);
				return;
			}
			
			m_bUpdateControls_InProgress = true;
			try
			{
			
			// The later reads of the sequence list go through this local copy.
			MultiSequenz oMultiSequenz = m_oMultiSequenz;
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) 
			{
				m_bUpdateControls_InProgress = false;
				return;
			}

			this.SuspendLayout();

			// While playing the button offers pause and stop, and export is disabled; while
			// stopped it offers start, stop is disabled and export is enabled.
			if (m_oTimer_DisplayRefresh != null)
			{
				m_oBtnPlayPause.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Pause","Pause");
				m_oBtnPlayPause.ImageIndex		= 1;
				m_oBtnStopPlay.Enabled			= true;
				m_oBtnExportRecord.Enabled		= false;
			}
			else
			{
				m_oBtnPlayPause.Text			= PlugInModule.Translate("Play_ManagerCtrl.m_oBtnPlayPause_Start","Start");
				m_oBtnPlayPause.ImageIndex		= 0;
				m_oBtnStopPlay.Enabled			= false;
				m_oBtnExportRecord.Enabled		= true;
			}
			
			// Anzeigen der Auswerteelemente
			if ( m_iDisplayType_Time >= 0 && m_iDisplayType_Time < m_oCoBDisplayType_Time.Items.Count	) m_oCoBDisplayType_Time.SelectedIndex	= m_iDisplayType_Time;

			// Bounds for the first play control start at the panel's top left and move down by
			// each shown control's height.
			Rectangle oNextCtrllBounds = new Rectangle(0, 0, m_oPnlPlayCtrls_AllDevices.Width, m_oPnlPlayCtrls_AllDevices.Height);
			m_oPnlPlayCtrls_AllDevices.SuspendLayout();
			int iDispCtrlCount = 0;
			Control oDispCtrl = null;

// Combobox füllen
			int iCount = oMultiSequenz.SingleSequenzList.Count;
			// The device combo holds one entry per sequence plus entry 0 for all devices; surplus
			// entries from a longer earlier list are removed from the end.
			for( ; m_oCoBDisplayType_Device.Items.Count > iCount + 1; )
			{
				m_oCoBDisplayType_Device.Items.RemoveAt(m_oCoBDisplayType_Device.Items.Count - 1);
			}
			// Entry 0 is renamed rather than replaced so the list is not cleared.
			if ( m_oCoBDisplayType_Device.Items.Count > 0 )	m_oCoBDisplayType_Device.Items[0] = PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Device_Item1","Alle Geräte");
			else m_oCoBDisplayType_Device.Items.Add(PlugInModule.Translate("Play_ManagerCtrl.m_oCoBDisplayType_Device_Item1","Alle Geräte"));

			for( int iSeqIndex = 0; iSeqIndex < iCount; iSeqIndex++)
			{
				SingleSequenz oSingleSequenz = oMultiSequenz.SingleSequenzList[iSeqIndex];
				IDevice oDevice = oSingleSequenz.Device;
				if (oDevice != null)
				{
					string strDeviceName = oSingleSequenz.Device.DeviceName;
					if ( m_oCoBDisplayType_Device.Items.Count > (iSeqIndex + 1)) m_oCoBDisplayType_Device.Items[iSeqIndex + 1] = strDeviceName;
					else m_oCoBDisplayType_Device.Items.Add(strDeviceName);

					// A sequence's play control is shown when all devices are selected or when it
					// is the selected one; the others are hidden.
					if ( m_iDisplayType_Device < 0 || m_iDisplayType_Device == iSeqIndex )
					{
						Control oCtrl = oSingleSequenz.oShowPlayCtrl( m_oPnlPlayCtrls_AllDevices, oNextCtrllBounds );
						if ( oCtrl != null)
						{
							// A single sequence fills the panel; with several they stack from the
							// top.
							if (iCount == 1)
							{
								if ( oCtrl.Dock != DockStyle.Fill ) oCtrl.Dock = DockStyle.Fill;
							}
							else
							{
								if ( oCtrl.Dock != DockStyle.Top ) oCtrl.Dock = DockStyle.Top;
							}
							oCtrl.BringToFront();
							// Only controls with a non-zero height count as displayed, but every
							// shown control still advances the bounds by its height.
							if (oCtrl.Size.Height > 0)
							{
								iDispCtrlCount += 1;
								oDispCtrl = oCtrl;
							}
							oNextCtrllBounds.Offset(0, oCtrl.Size.Height);
						}
					}
					else
					{
						oSingleSequenz.HidePlayCtrl();
					}
				}
			} // for Device

			// Resynchronising on one trigger is offered only for two or more sequences.
			if ( iCount < 2 )
			{
				m_oMnuItmRecordResyncTrigger.Enabled = false;
			}
			else
			{
				m_oMnuItmRecordResyncTrigger.Enabled = true;
			}

			m_oPnlPlayCtrls_AllDevices.ResumeLayout();

			// When exactly one control ended up displayed, it fills the panel even if several
			// sequences exist.
			if ( iDispCtrlCount == 1 && oDispCtrl != null)
			{
				if ( oDispCtrl.Dock != DockStyle.Fill ) oDispCtrl.Dock = DockStyle.Fill;
			}

			// A stale device index beyond the list falls back to all devices before the combo is
			// set to index + 1.
			if ( m_iDisplayType_Device >= oMultiSequenz.SingleSequenzList.Count )	m_iDisplayType_Device = -1;
			m_oCoBDisplayType_Device.SelectedIndex = m_iDisplayType_Device + 1;

			// Speedbestimmung aus aktueller Shift
			if ( m_oPlayerRangePos.TotalMaximum != m_oPlayerRangePos.TotalMinimum )
			{
				// Inverse of UpdateTimeSpan_Shift, putting the slider at the cube root of the
				// scaled shift. For a 600 s recording, dFactor = 1e8 / (6e9 × 3) ≈ 0.00556, so an
				// 18 ms shift (180000 ticks) gives a cube root of 1000, which is 10; results
				// beyond ±100 are clamped.
				double dFactor = (100000000.0 / ((double)(m_oPlayerRangePos.TotalMaximum - m_oPlayerRangePos.TotalMinimum).Ticks * 3.0));
				if (dFactor > 1.0) dFactor = 1;
				int iSpeed = (int) Math.Round(Math.Pow(Math.Abs(m_oTimeSpan_Shift.Ticks) * dFactor , 1.0 / 3.0) );
				if (m_oTimeSpan_Shift.Ticks < 0) iSpeed = -iSpeed;
				if ( iSpeed > m_oTrbSpeed.Maximum )
				{
					m_oTrbSpeed.Value = m_oTrbSpeed.Maximum;
				}
				else
				{
					if ( iSpeed < m_oTrbSpeed.Minimum )
					{
						m_oTrbSpeed.Value = m_oTrbSpeed.Minimum;
					}
					else m_oTrbSpeed.Value = iSpeed;
				}
				// Recomputes the shift from the rounded slider value, so the shift snaps to the
				// nearest value the slider can produce and the speed label is refreshed.
				UpdateTimeSpan_Shift();
			}

			if ( m_oChBPlayerRangePos_ExtendedView.Checked )
			{
				// Extended view adds one row per sequence: with 3 sequences and 35 px rows the bar
				// is 64 + 105 = 169 px and the top panel 241 px; without it they are 64 and 136
				// px.
				m_oPlayerRangePos.Height = 64 + ((m_oMultiSequenz.SingleSequenzList.Count) * m_oPlayerRangePos.ExtendedViewItemHeight);
				m_oPlayerRangePos.ExtendedView = true;
				m_oPnlPlayCtrl.Height = 72 + m_oPlayerRangePos.Height;
			}
			else
			{
				m_oPlayerRangePos.Height = 64;
				m_oPlayerRangePos.ExtendedView = false;
				m_oPnlPlayCtrl.Height = 72 + m_oPlayerRangePos.Height;
			}

			// Redraws the frame at the current position, first moving it back into the range if it
			// lies outside.
			ShowCurrentFrame(false);

			this.ResumeLayout();
			this.Update();

			base.DisplayUpdateControls();
			}
			finally
			{
				// Always cleared, so an exception in the rebuild does not block all later updates.
				m_bUpdateControls_InProgress = false;
			}
		}

		#region Public Play-Zugriff

		/// <summary>
		/// Measured interval between the last two timer ticks, or the nominal 50 ms before the
		/// second tick.
		/// </summary>
		public TimeSpan PlayFramePeriod_Real { get { return m_oPlayFramePeriod_Real; } }

		public bool IsPlayerOn { get { return m_oTimer_DisplayRefresh != null; } }

		/// <summary>
		/// Start and stop for callers outside this control; they do not redraw the toolbar state.
		/// </summary>
		public void StartPlayer()
		{
			StartDisplayRefreshTimer();
		}

		public void StopPlayer()
		{
			StopDisplayRefreshTimer();
		}
		#endregion

		#region Timer für Live-Update der FRAME

		// Starten des Timers. Wenn schon eingeschaltet, dann nichts ändern
		private void StartDisplayRefreshTimer()
		{
			// Starting while already running changes nothing.
			if (m_oTimer_DisplayRefresh == null)
			{
				TimerCallback timerDelegate = new TimerCallback( OnPlayFrame_Timer );
				// The nominal period and the measured interval are reset so the first ticks
				// advance at the plain shift.
				m_oPlayFramePeriod = new TimeSpan(0,0,0,0,50);
				m_oPlayFramePeriod_Real = new TimeSpan(0,0,0,0,50);
				m_oLastEventTime = new DateTime(0);
				// The first tick comes after 5 ms, then one every 50 ms on a thread-pool thread.
				m_oTimer_DisplayRefresh = new System.Threading.Timer( timerDelegate, null, new TimeSpan(0,0,0,0,5), m_oPlayFramePeriod );
			}
		}

		// Stoppen des Timers
		private void StopDisplayRefreshTimer()
		{
			if (m_oTimer_DisplayRefresh != null)
			{
				try
				{
					// Resetting the last tick time makes the first tick after a restart use the
					// nominal period instead of the pause length.
					m_oLastEventTime = new DateTime(0);
					m_oTimer_DisplayRefresh.Dispose();
					m_oTimer_DisplayRefresh = null;
				}
				catch( Exception e )
				{
					// A failing timer dispose is only traced.
					System.Diagnostics.Trace.WriteLine("StopDisplayRefreshTimer" + e.Message);
				}
			}
		}

		// Ereignis: Der LiveDataTimer ist angesprungen und soll LiveDaten usw. aktualisieren.
		public void OnPlayFrame_Timer( object oObject )
		{
			// The lock serialises the position update and the in-progress check across overlapping
			// ticks.
			lock(this)
			{
				try
				{
					DateTime oEventTime = DateTime.Now;
					if (m_oLastEventTime.Ticks != 0) m_oPlayFramePeriod_Real  = oEventTime - m_oLastEventTime;
					else m_oPlayFramePeriod_Real = m_oPlayFramePeriod;
					m_oLastEventTime = oEventTime;

					double dTimeSpan_Shift_Factor = 10;				// Standard ist Zeitdehnung
					// Scales the step by how late the tick came: a tick 100 ms after the previous
					// one with a 50 ms period gives a factor of 2, so the position advances two
					// shifts and playback speed follows wall-clock time. The value stays 10 only
					// when the nominal period is zero.
					if (m_oPlayFramePeriod.Ticks != 0) dTimeSpan_Shift_Factor  = (double) m_oPlayFramePeriod_Real.Ticks / (double) m_oPlayFramePeriod.Ticks;

					DateTime oNewTime = m_oPlayerRangePos.Value;
					oNewTime += new TimeSpan( (long) (m_oTimeSpan_Shift.Ticks * dTimeSpan_Shift_Factor) );

					// Passing the range end jumps to the start, and passing the start while
					// playing backwards jumps to the end.
					if ( oNewTime > m_oPlayerRangePos.RangeMaximum ) m_oPlayerRangePos.SetValueFastRedraw( m_oPlayerRangePos.RangeMinimum );
					else
					{
						if ( oNewTime < m_oPlayerRangePos.RangeMinimum ) m_oPlayerRangePos.SetValueFastRedraw( m_oPlayerRangePos.RangeMaximum );
						else m_oPlayerRangePos.SetValueFastRedraw( oNewTime );
					}
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("OnPlayFrame_Timer Exception: " + e.ToString() );
				}

				// If the previous tick is still rendering, this tick returns now with the position
				// already advanced and leaves the drawing to the running tick.
				if ( m_bPlayAuto_Timer_InProgress )
				{
					return;
				}
			}

			try
			{
				m_bPlayAuto_Timer_InProgress = true;
				// Anzeige
				ShowCurrentFrame(false);

				// The range bar is redrawn on the UI thread, since this code runs on a timer
				// thread.
				if ( m_oPlayerRangePos.InvokeRequired ) this.Invoke(new System.Windows.Forms.MethodInvoker(m_oPlayerRangePos.Refresh));
				else m_oPlayerRangePos.Refresh();

				// Sleep nur für langsame Timerperioden
				if (m_oPlayFramePeriod.TotalMilliseconds > 50)	System.Threading.Thread.Sleep(1);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine("OnPlayAuto_Timer: " + e.Message );
			}
			finally
			{
				// Cleared under the same lock the check reads, so the next tick sees the finished
				// state.
				lock(this)
				{
					m_bPlayAuto_Timer_InProgress = false;
				}
			}
		}

		#endregion

		/// <summary>
		/// While the position is dragged, each intermediate value is rendered right away.
		/// </summary>
		private void m_oPlayerRangePos_PositionChanging(object sender, System.EventArgs e)
		{
			ShowCurrentFrame(false);
		}

		/// <summary>
		/// Nothing is done when the drag ends, since the frames were already shown while it
		/// changed.
		/// </summary>
		private void m_oPlayerRangePos_PositionChanged(object sender, System.EventArgs e)
		{

		}

		// Aufnahme abspielen

		private void UpdateTimeSpan_Shift()
		{
			// A zero total span leaves the shift unchanged and avoids a division by zero in
			// dFactor.
			if ( m_oPlayerRangePos.TotalMaximum == m_oPlayerRangePos.TotalMinimum ) return;

			// The shift grows with the cube of the slider value: fine control near 0, fast at the
			// ends. For a 600 s recording, dFactor ≈ 0.00556, so slider 10 gives 1000 / 0.00556 =
			// 180000 ticks = 18 ms and slider 100 gives 18 s per frame. For recordings of 1/3 s or
			// less dFactor is capped at 1, so slider 10 gives 1000 ticks.
			double dFactor = (100000000.0 / ((double)(m_oPlayerRangePos.TotalMaximum - m_oPlayerRangePos.TotalMinimum).Ticks * 3.0));
			if (dFactor > 1.0) dFactor = 1;

			m_oTimeSpan_Shift = new TimeSpan((long) Math.Round(Math.Pow((double)m_oTrbSpeed.Value,3)/dFactor));
			// Scrolling on the range bar uses the same step as one playback frame.
			m_oPlayerRangePos.TimeSpan_ScrollStep = m_oTimeSpan_Shift;

			System.Diagnostics.Trace.WriteLine("Shift  [ms] = " + m_oTimeSpan_Shift.TotalMilliseconds.ToString() );

			if ( m_oPlayFramePeriod.TotalMilliseconds != 0 )
			{
				try
				{
					// The label shows the speed relative to real time as shift / frame period, so
					// 18 ms per 50 ms reads 0.360 and a negative value means backwards.
					double dPlaySpeedFactor = (double) m_oTimeSpan_Shift.TotalMilliseconds / (double) m_oPlayFramePeriod.TotalMilliseconds;
					m_oLblSpeed.Text = String.Format("{0:F3}", dPlaySpeedFactor);
				}
				catch (Exception e)
				{
					System.Diagnostics.Trace.WriteLine("Exception in UpdateTimeSpan_Shift: " + e.ToString() );
					m_oLblSpeed.Text = "--";
				}
			}
			else m_oLblSpeed.Text = "--";
		}

		private void m_oTrbSpeed_Scroll(object sender, System.EventArgs e)
		{
			// A slider move recomputes the shift and stores it in the sequence.
			UpdateTimeSpan_Shift();
			UpdateData(true);
		}

		private void m_LblSpeed_Neg_Click(object sender, System.EventArgs e)
		{
			// The "-" and "+" labels move the slider by one step, within its bounds.
			if (m_oTrbSpeed.Value > m_oTrbSpeed.Minimum)
			{
				m_oTrbSpeed.Value -= 1;
				UpdateTimeSpan_Shift();
				UpdateData(true);
			}
		}

		private void m_LblSpeed_Null_Click(object sender, System.EventArgs e)
		{
			// The "0" label sets the slider to the middle of its range, which is 0 for -100 to
			// 100, and stops playback motion.
			m_oTrbSpeed.Value = (m_oTrbSpeed.Maximum + m_oTrbSpeed.Minimum) / 2;
			UpdateTimeSpan_Shift();
			UpdateData(true);
		}

		private void m_LblSpeed_Pos_Click(object sender, System.EventArgs e)
		{
			if (m_oTrbSpeed.Value < m_oTrbSpeed.Maximum)
			{
				m_oTrbSpeed.Value += 1;
				UpdateTimeSpan_Shift();
				UpdateData(true);
			}
		}

		private void m_oPlayerRangePos_MaxRangeChanging(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			// While a range edge is dragged, the frame at that edge is rendered as a preview.
			m_oMultiSequenz.PlayRecord( m_oPlayerRangePos.RangeMaximum, m_oPlayerRangePos.Marker);
		}

		private void m_oPlayerRangePos_MinRangeChanged(object sender, System.EventArgs e)
		{
			// When a range edge or the marker is released, the new state is saved and the current
			// position is rendered again, moved back into the range if needed.
			UpdateData(true);
			ShowCurrentFrame(false);
		}

		private void m_oPlayerRangePos_MinRangeChanging(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			m_oMultiSequenz.PlayRecord( m_oPlayerRangePos.RangeMinimum, m_oPlayerRangePos.Marker);
		}

		private void m_oPlayerRangePos_MaxRangeChanged(object sender, System.EventArgs e)
		{
			UpdateData(true);
			ShowCurrentFrame(false);
		}

		private void m_oPlayerRangePos_MarkerChanging(object sender, System.EventArgs e)
		{
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			// While the marker is dragged, the frame at the marker time is rendered.
			m_oMultiSequenz.PlayRecord( m_oPlayerRangePos.Marker , m_oPlayerRangePos.Marker);
		}

		private void m_oPlayerRangePos_MarkerChanged(object sender, System.EventArgs e)
		{
			UpdateData(true);
			ShowCurrentFrame(false);
		}

		#region Anzeige eines Frames abhängig von der Playersteuerung
		public delegate void ShowCurrentFrameInvoker(bool bTimeShift);

		/// <summary>
		/// Can be called from any thread; off the UI thread it blocks in Invoke until the frame has
		/// been rendered.
		/// </summary>
		public void ShowCurrentFrame(bool bTimeShift)
		{
			// Invoker im separaten Thread ( C# typisch ! )
			if ( this.InvokeRequired )
			{
				ShowCurrentFrameInvoker myShowCurrentFrame = new ShowCurrentFrameInvoker( ShowCurrentFrame_Worker );
				object[] param = new object[1] { bTimeShift };
				this.Invoke( myShowCurrentFrame, param );
			}
			// Direktmethode
			else ShowCurrentFrame_Worker(bTimeShift);
		}
		

		protected void ShowCurrentFrame_Worker(bool bTimeShift)
		{
			// After disposal nothing is moved or rendered.
			if (this.IsDisposed)
			{
				return;
			}
			
			// Frame-Versatz einrechnen
			if ( bTimeShift )
			{
				// With a time shift, the position is advanced by one shift step and wraps at the
				// range ends, as in the timer loop. Without, the position was already moved, so
				// it is only wrapped back into the range.
				if (m_oPlayerRangePos.Value + m_oTimeSpan_Shift > m_oPlayerRangePos.RangeMaximum)
				{
					m_oPlayerRangePos.Value = m_oPlayerRangePos.RangeMinimum;
				}
				else
				{
					if (m_oPlayerRangePos.Value + m_oTimeSpan_Shift < m_oPlayerRangePos.RangeMinimum) m_oPlayerRangePos.Value = m_oPlayerRangePos.RangeMaximum;
					else m_oPlayerRangePos.Value += m_oTimeSpan_Shift;
				}
			}
			else
			{
				// The calls in this class pass false, so only this branch runs for them: a
				// position past either range end moves to the opposite end.
				if (m_oPlayerRangePos.Value > m_oPlayerRangePos.RangeMaximum)
				{
					m_oPlayerRangePos.Value = m_oPlayerRangePos.RangeMinimum;
				}
				else
				{
					if (m_oPlayerRangePos.Value < m_oPlayerRangePos.RangeMinimum) m_oPlayerRangePos.Value = m_oPlayerRangePos.RangeMaximum;
				}
			}
			
			// Update GUI
			if ( m_oMultiSequenz == null || m_oMultiSequenz.IsDisposed ) return;
			// The sequence renders all its play controls at the position, with the marker passed
			// along.
			m_oMultiSequenz.PlayRecord(m_oPlayerRangePos.Value , m_oPlayerRangePos.Marker);

		}
		#endregion

		#region Zeit-Anzeige DisplayType Value/RangeMin/RangeMax

		/// <summary>
		/// Zeit-Anzeige am RangePos-Ctrl
		/// </summary>
		public Time_RangePosition_Ctrl.eDisplayType_Time DisplayType_Time
		{
			// Abs_WithDate is returned only when the range bar does not exist.
			get { if ( m_oPlayerRangePos == null ) return Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate; else return m_oPlayerRangePos.DisplayType_Time; }
		}

		private void m_oCoBDisplayType_Time_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Combo index to time format: 0 with date, 1 without date, 2 seconds, 3 relative to
			// start, 4 relative to the marker, which is the only one that shows the marker. Index
			// 1 and any index not listed, such as -1 with no selection, take the default branch.
			switch (m_oCoBDisplayType_Time.SelectedIndex)
			{
				case 0:
				{
					m_iDisplayType_Time = 0;
					m_oPlayerRangePos.DisplayMarker		= false;
					m_oPlayerRangePos.DisplayType_Time	= Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithDate;
				}
					break;
				default:
				{
					m_iDisplayType_Time = 1;
					m_oPlayerRangePos.DisplayMarker		= false;
					m_oPlayerRangePos.DisplayType_Time	= Time_RangePosition_Ctrl.eDisplayType_Time.Abs_WithoutDate;
				}
					break;
				case 2:
				{
					m_iDisplayType_Time = 2;
					m_oPlayerRangePos.DisplayMarker		= false;
					m_oPlayerRangePos.DisplayType_Time	= Time_RangePosition_Ctrl.eDisplayType_Time.Abs_Seconds;
				}
					break;
				case 3:
				{
					m_iDisplayType_Time = 3;
					m_oPlayerRangePos.DisplayMarker		= false;
					m_oPlayerRangePos.DisplayType_Time	= Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Start;
				}
					break;
				case 4:
				{
					m_iDisplayType_Time = 4;
					m_oPlayerRangePos.DisplayMarker		= true;
					m_oPlayerRangePos.DisplayType_Time	= Time_RangePosition_Ctrl.eDisplayType_Time.Rel_Marker;
				}
					break;
			}
		}

		#endregion

		/// <summary>
		/// Toggling the extended timeline only changes heights, which DisplayUpdateControls
		/// recomputes.
		/// </summary>
		private void m_oChBPlayerRangePos_ExtendedView_CheckedChanged(object sender, System.EventArgs e)
		{
			DisplayUpdateControls();
		}
		#endregion
	}
	#endregion
}
