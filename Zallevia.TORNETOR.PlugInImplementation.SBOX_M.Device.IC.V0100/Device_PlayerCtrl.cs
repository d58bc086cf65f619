/*
 * Shows one recorded frame of a device's sequence as a picture scaled to fit, a status list with
 * the frame number and times, and a list of input/output values. Resize, visibility, tab, language
 * and display-style events set force flags and call DisplayUpdateControls, which goes through
 * UpdateData and UpdateData_Worker into OnDisplayRecordData. There the request is moved to the UI
 * thread and UpdateRecordData runs for the stored m_oCurrentTime. UpdateRecordData reloads the
 * image only when the frame counter changes or m_bForceGetImage is set, and it resizes the picture
 * box only when its geometry no longer fits the panel. A TryEnter lock drops requests that
 * overlap, and the bShowData_Locked flag stops a second UpdateRecordData while one is running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// Implements the player, basic-device and tab-page interfaces; the three tab-page events are
	/// re-raised from the nearest parent tab page, which Load finds and subscribes to.
	/// </summary>
	public class Device_PlayerCtrl: UserControl, IDevice_PlayerCtrl, IDevice_BasicCtrl, ITabPage_BasicCtrl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.Panel m_oPnlIOStatus;
		private System.Windows.Forms.ListView m_oLstVIOList;
		private System.Windows.Forms.PictureBox m_oImageCtrl;
		private System.Windows.Forms.Panel m_oPnlImage;
		private System.Windows.Forms.ImageList m_oImgLstVariables;
		private System.Windows.Forms.ListView m_oLstVStatus;
		private System.Windows.Forms.ColumnHeader m_oColHTitle;
		private System.Windows.Forms.ColumnHeader m_oColHValue;
		private System.Windows.Forms.ColumnHeader m_oColStatusName;
		private System.Windows.Forms.ColumnHeader m_oColStatusValue;
		private System.Windows.Forms.Panel m_oPnlVideoTitel;
		private System.Windows.Forms.Label m_oLblDeviceTitle;
		private System.Windows.Forms.Label m_oLblVideoTitle;
		private System.Windows.Forms.Panel m_oPnlPlayerToolbar;
		private System.Windows.Forms.ComboBox m_oCmBImageProcess;
		private System.Windows.Forms.Label m_oLblVideoDisplay;
		private System.Windows.Forms.ContextMenu m_oCntxtMenu;
		private System.Windows.Forms.MenuItem m_oMnuItem_SaveImage;
		/// <summary>
		/// Set once by the constructor and cleared only by the finalizer; it supplies the
		/// translation host, the sequence list and the device name.
		/// </summary>
		public  Device_Device		m_oDevice				= null;	// reference to our device object
		protected System.Windows.Forms.Timer  m_oTimer_VideoSpeed	= null;

		/// <summary>
		/// Translated row titles, set by Translate; UpdateRecordData adds the first four as status
		/// rows in this order: number, absolute time, time to trigger, time to reference.
		/// </summary>
		protected string m_strImageNumber			= null;
		protected string m_strImageTime				= null;
		protected string m_strImageTimeToTrigger	= null;
		protected string m_strImageTimeToReference	= null;
		protected string m_strImageMaxDuration		= null;

		protected string m_strIO_E1					= null;
		protected string m_strIO_E2					= null;
		
		#region Properties
		/// <summary>
		/// the preferred device object
		/// </summary>
		public IDevice Device
		{
			get { return m_oDevice; }
		}
		#endregion

		#region Constructor
		public Device_PlayerCtrl(Device_Device oDevice)
		{
			// The null check runs before any field is used, because Translate and every display
			// path read the device through m_oDevice or Device.
			if (oDevice == null) throw new ArgumentNullException("Device oDevice", "Device_PlayerCtrl(): Contructor was called with null reference");
			m_oDevice = oDevice;

			InitializeComponent();

			// Both handlers are removed again in Dispose, or in the finalizer if it never ran.
			if (m_oDevice.Translation_Host != null) m_oDevice.Translation_Host.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);
			// Translate writes to the controls that InitializeComponent creates, so it must run
			// after it; it also fills the combo box and the column titles.
			Translate();

			// StretchImage draws the frame at the picture box's size; UpdateRecordData keeps the
			// aspect ratio by sizing the box itself.
			m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;
			// A display-style change on the shared list goes to OnDisplayStyleChanged, which
			// forces a reload and a redraw.
			if (m_oDevice.Record_SequenzDataList != null) m_oDevice.Record_SequenzDataList.DisplayStyleChanged += new System.EventHandler(OnDisplayStyleChanged);
		}
		#endregion

		#region Destructor
		/// <summary>
		/// The finalizer removes the language and display-style handlers and then runs
		/// Dispose(false), so the components and window are not torn down off the UI thread.
		/// </summary>
		~Device_PlayerCtrl()
		{
			if (m_oDevice != null)
			{
				if (m_oDevice.Translation_Host != null) m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);
				if (m_oDevice.Record_SequenzDataList != null) m_oDevice.Record_SequenzDataList.DisplayStyleChanged -= new System.EventHandler(OnDisplayStyleChanged);
			}

			m_oDevice	= null;
			Dispose(false);
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			// Walks up the parent chain to the nearest ITabPage_BasicCtrl, the same search Load
			// uses to subscribe, so the same three handlers are detached; removing a new delegate
			// works because delegates compare equal by target and method.
			Control oTabPageParent		= Parent;
			bool	bGotTabPageParent	= false;
			while (oTabPageParent != null)
			{
				if (oTabPageParent is ITabPage_BasicCtrl)
				{
					bGotTabPageParent = true;
					break;
				}
				oTabPageParent = oTabPageParent.Parent;
			}
			
			if (bGotTabPageParent)
			{
				((ITabPage_BasicCtrl)oTabPageParent).SelectedIndexChanged	-= new System.EventHandler (this.OnSelectedIndexChanged);
				((ITabPage_BasicCtrl)oTabPageParent).TabPageSelected		-= new System.EventHandler (this.OnTabPageSelected);
				((ITabPage_BasicCtrl)oTabPageParent).TabPageDeSelected		-= new System.EventHandler (this.OnTabPageDeSelected);
			}
			// Only explicit disposal detaches the device handlers and disposes the components
			// container, which owns the image list.
			if( disposing )
			{
				if (m_oDevice != null)
				{
					if (m_oDevice.Translation_Host != null) m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);
					if (m_oDevice.Record_SequenzDataList != null) m_oDevice.Record_SequenzDataList.DisplayStyleChanged -= new System.EventHandler(OnDisplayStyleChanged);
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components						= new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_PlayerCtrl));
			this.m_oSplitter					= new System.Windows.Forms.Splitter();
			this.m_oPnlIOStatus					= new System.Windows.Forms.Panel();
			this.m_oLstVIOList					= new System.Windows.Forms.ListView();
			this.m_oColHTitle					= new System.Windows.Forms.ColumnHeader();
			this.m_oColHValue					= new System.Windows.Forms.ColumnHeader();
			this.m_oImgLstVariables				= new System.Windows.Forms.ImageList(this.components);
			this.m_oLstVStatus					= new System.Windows.Forms.ListView();
			this.m_oColStatusName				= new System.Windows.Forms.ColumnHeader();
			this.m_oColStatusValue				= new System.Windows.Forms.ColumnHeader();
			this.m_oImageCtrl					= new System.Windows.Forms.PictureBox();
			this.m_oPnlImage					= new System.Windows.Forms.Panel();
			this.m_oPnlVideoTitel				= new System.Windows.Forms.Panel();
			this.m_oLblDeviceTitle				= new System.Windows.Forms.Label();
			this.m_oLblVideoTitle				= new System.Windows.Forms.Label();
			this.m_oPnlPlayerToolbar			= new System.Windows.Forms.Panel();
			this.m_oCmBImageProcess				= new System.Windows.Forms.ComboBox();
			this.m_oLblVideoDisplay				= new System.Windows.Forms.Label();
			this.m_oCntxtMenu					= new System.Windows.Forms.ContextMenu();
			this.m_oMnuItem_SaveImage			= new System.Windows.Forms.MenuItem();
			this.m_oPnlIOStatus.SuspendLayout();
			this.m_oPnlImage.SuspendLayout();
			this.m_oPnlVideoTitel.SuspendLayout();
			this.m_oPnlPlayerToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oSplitter
			// 
			this.m_oSplitter.BorderStyle						= System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSplitter.Dock								= System.Windows.Forms.DockStyle.Right;
			this.m_oSplitter.Location							= new System.Drawing.Point(408, 16);
			this.m_oSplitter.Name								= "m_oSplitter";
			this.m_oSplitter.Size								= new System.Drawing.Size(8, 344);
			this.m_oSplitter.TabIndex							= 4;
			this.m_oSplitter.TabStop							= false;
			this.m_oSplitter.SplitterMoved						+= new System.Windows.Forms.SplitterEventHandler(this.m_oSplitter_SplitterMoved);
			// 
			// m_oPnlIOStatus
			// 
			this.m_oPnlIOStatus.BorderStyle						= System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPnlIOStatus.Controls.Add(this.m_oLstVIOList);
			this.m_oPnlIOStatus.Controls.Add(this.m_oLstVStatus);
			this.m_oPnlIOStatus.Dock							= System.Windows.Forms.DockStyle.Right;
			this.m_oPnlIOStatus.Location						= new System.Drawing.Point(416, 16);
			this.m_oPnlIOStatus.Name							= "m_oPnlIOStatus";
			this.m_oPnlIOStatus.Size							= new System.Drawing.Size(240, 344);
			this.m_oPnlIOStatus.TabIndex						= 5;
			// 
			// m_oLstVIOList
			// 
			this.m_oLstVIOList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.m_oColHTitle,
																							this.m_oColHValue});
			this.m_oLstVIOList.Dock								= System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVIOList.GridLines						= true;
			this.m_oLstVIOList.HeaderStyle						= System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_oLstVIOList.Location							= new System.Drawing.Point(0, 112);
			this.m_oLstVIOList.Name								= "m_oLstVIOList";
			this.m_oLstVIOList.Size								= new System.Drawing.Size(238, 230);
			this.m_oLstVIOList.SmallImageList					= this.m_oImgLstVariables;
			this.m_oLstVIOList.StateImageList					= this.m_oImgLstVariables;
			this.m_oLstVIOList.TabIndex							= 1;
			this.m_oLstVIOList.View								= System.Windows.Forms.View.Details;
			// 
			// m_oColHTitle
			// 
			this.m_oColHTitle.Text								= "Variablen:";
			this.m_oColHTitle.Width								= 150;
			// 
			// m_oColHValue
			// 
			this.m_oColHValue.Text								= "Wert";
			this.m_oColHValue.Width								= 180;
			// 
			// m_oImgLstVariables
			// 
			this.m_oImgLstVariables.ImageSize					= new System.Drawing.Size(16, 16);
			this.m_oImgLstVariables.ImageStream					= ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstVariables.ImageStream")));
			this.m_oImgLstVariables.TransparentColor			= System.Drawing.Color.Transparent;
			// 
			// m_oLstVStatus
			// 
			this.m_oLstVStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.m_oColStatusName,
																							this.m_oColStatusValue});
			this.m_oLstVStatus.Dock								= System.Windows.Forms.DockStyle.Top;
			this.m_oLstVStatus.GridLines						= true;
			this.m_oLstVStatus.HeaderStyle						= System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_oLstVStatus.Location							= new System.Drawing.Point(0, 0);
			this.m_oLstVStatus.Name								= "m_oLstVStatus";
			this.m_oLstVStatus.Size								= new System.Drawing.Size(238, 112);
			this.m_oLstVStatus.TabIndex							= 0;
			this.m_oLstVStatus.View								= System.Windows.Forms.View.Details;
			// 
			// m_oColStatusName
			// 
			this.m_oColStatusName.Text							= "Status";
			this.m_oColStatusName.Width							= 150;
			// 
			// m_oColStatusValue
			// 
			this.m_oColStatusValue.Text							= "Wert";
			this.m_oColStatusValue.Width						= 180;
			// 
			// m_oImageCtrl
			// 
			this.m_oImageCtrl.Location							= new System.Drawing.Point(8, 8);
			this.m_oImageCtrl.Name								= "m_oImageCtrl";
			this.m_oImageCtrl.Size								= new System.Drawing.Size(208, 184);
			this.m_oImageCtrl.TabIndex							= 3;
			this.m_oImageCtrl.TabStop							= false;
			// 
			// m_oPnlImage
			// 
			this.m_oPnlImage.BorderStyle						= System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPnlImage.Controls.Add(this.m_oImageCtrl);
			this.m_oPnlImage.Dock								= System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlImage.Location							= new System.Drawing.Point(0, 40);
			this.m_oPnlImage.Name								= "m_oPnlImage";
			this.m_oPnlImage.Size								= new System.Drawing.Size(408, 320);
			this.m_oPnlImage.TabIndex							= 3;
			// 
			// m_oPnlVideoTitel
			// 
			this.m_oPnlVideoTitel.Controls.Add(this.m_oLblDeviceTitle);
			this.m_oPnlVideoTitel.Controls.Add(this.m_oLblVideoTitle);
			this.m_oPnlVideoTitel.Dock							= System.Windows.Forms.DockStyle.Top;
			this.m_oPnlVideoTitel.Location						= new System.Drawing.Point(0, 0);
			this.m_oPnlVideoTitel.Name							= "m_oPnlVideoTitel";
			this.m_oPnlVideoTitel.Size							= new System.Drawing.Size(656, 16);
			this.m_oPnlVideoTitel.TabIndex						= 0;
			// 
			// m_oLblDeviceTitle
			// 
			this.m_oLblDeviceTitle.Dock							= System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceTitle.Location						= new System.Drawing.Point(200, 0);
			this.m_oLblDeviceTitle.Name							= "m_oLblDeviceTitle";
			this.m_oLblDeviceTitle.Size							= new System.Drawing.Size(456, 16);
			this.m_oLblDeviceTitle.TabIndex						= 1;
			this.m_oLblDeviceTitle.Text							= "SBO..-M 1";
			this.m_oLblDeviceTitle.TextAlign					= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblVideoTitle
			// 
			this.m_oLblVideoTitle.Dock							= System.Windows.Forms.DockStyle.Left;
			this.m_oLblVideoTitle.Location						= new System.Drawing.Point(0, 0);
			this.m_oLblVideoTitle.Name							= "m_oLblVideoTitle";
			this.m_oLblVideoTitle.Size							= new System.Drawing.Size(200, 16);
			this.m_oLblVideoTitle.TabIndex						= 0;
			this.m_oLblVideoTitle.Text							= "Video:";
			this.m_oLblVideoTitle.TextAlign						= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPnlPlayerToolbar
			// 
			this.m_oPnlPlayerToolbar.AutoScroll					= true;
			this.m_oPnlPlayerToolbar.Controls.Add(this.m_oCmBImageProcess);
			this.m_oPnlPlayerToolbar.Controls.Add(this.m_oLblVideoDisplay);
			this.m_oPnlPlayerToolbar.Dock						= System.Windows.Forms.DockStyle.Top;
			this.m_oPnlPlayerToolbar.Location					= new System.Drawing.Point(0, 16);
			this.m_oPnlPlayerToolbar.Name						= "m_oPnlPlayerToolbar";
			this.m_oPnlPlayerToolbar.Size						= new System.Drawing.Size(408, 24);
			this.m_oPnlPlayerToolbar.TabIndex					= 2;
			// 
			// m_oCmBImageProcess
			// 
			this.m_oCmBImageProcess.DropDownStyle				= System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCmBImageProcess.Location					= new System.Drawing.Point(88, 0);
			this.m_oCmBImageProcess.Name						= "m_oCmBImageProcess";
			this.m_oCmBImageProcess.Size						= new System.Drawing.Size(208, 21);
			this.m_oCmBImageProcess.TabIndex					= 1;
			this.m_oCmBImageProcess.SelectedIndexChanged		+= new System.EventHandler(this.m_oCmBImageProcess_SelectedIndexChanged);
			// 
			// m_oLblVideoDisplay
			// 
			this.m_oLblVideoDisplay.Location					= new System.Drawing.Point(0, 0);
			this.m_oLblVideoDisplay.Name						= "m_oLblVideoDisplay";
			this.m_oLblVideoDisplay.Size						= new System.Drawing.Size(88, 24);
			this.m_oLblVideoDisplay.TabIndex					= 0;
			this.m_oLblVideoDisplay.Text						= "Anzeige:";
			this.m_oLblVideoDisplay.TextAlign					= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oCntxtMenu
			// 
			this.m_oCntxtMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.m_oMnuItem_SaveImage});
			// 
			// m_oMnuItem_SaveImage
			// 
			this.m_oMnuItem_SaveImage.Index						= 0;
			this.m_oMnuItem_SaveImage.Text						= "Bild speichern";
			this.m_oMnuItem_SaveImage.Click						+= new EventHandler(this.m_oMnuItem_SaveImage_Click);
			// 
			// Device_PlayerCtrl
			// 
			this.ContextMenu									= this.m_oCntxtMenu;
			this.Controls.Add(this.m_oPnlImage);
			this.Controls.Add(this.m_oPnlPlayerToolbar);
			this.Controls.Add(this.m_oSplitter);
			this.Controls.Add(this.m_oPnlIOStatus);
			this.Controls.Add(this.m_oPnlVideoTitel);
			this.Name											= "Device_PlayerCtrl";
			this.Size											= new System.Drawing.Size(656, 360);
			this.VisibleChanged									+= new System.EventHandler(this.Device_PlayerCtrl_VisibleChanged);
			this.Load											+= new System.EventHandler(this.Device_PlayerCtrl_Load);
			this.SizeChanged									+= new System.EventHandler(this.Device_PlayerCtrl_SizeChanged);
			this.m_oPnlIOStatus.ResumeLayout(false);
			this.m_oPnlImage.ResumeLayout(false);
			this.m_oPnlVideoTitel.ResumeLayout(false);
			this.m_oPnlPlayerToolbar.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region IDevice_PlayerCtrl Implementation
		public virtual void OnLanguageChanged(System.Object sender, System.EventArgs e)
		{
			Translate();
		}
		/// <summary>
		/// When the device is missing, Translate does nothing and the designer's German texts
		/// remain.
		/// </summary>
		protected void Translate()
		{
			if (this.Device != null)
			{
				m_oLblVideoTitle.Text			= this.Device.Translate("Device_RecordCtrl.m_oLblVideoTitle", "Video (Aufnahme):");

				m_oLblVideoDisplay.Text			= this.Device.Translate("CommonTitle.Display", "Anzeige");

				// Translate rebuilds the items, which clears the current selection; the list's choice,
				// which the image shows, is selected again after them. The items must be added in the
				// same order as the eImageProcess values.
				m_oCmBImageProcess.Items.Clear();
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipNone", "Original"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate90FlipNone", "Drehen 90° "));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate180FlipNone", "Drehen 180°"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate270FlipNone", "Drehen 270°"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipY", "Spiegeln Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipX", "Spiegeln X"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipXY", "Spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate90FlipX", "Drehen 90° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate180FlipX", "Drehen 180° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate270FlipX", "Drehen 270° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate90FlipY", "Drehen 90° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate180FlipY", "Drehen 180° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate270FlipY", "Drehen 270° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate90FlipXY", "Drehen 90° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate180FlipXY", "Drehen 180° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(		this.Device.Translate("CommonTitle.ImageProcess.Rotate270FlipXY", "Drehen 270° & spiegeln X&Y"));
				// Setting SelectedIndex raises the combo's SelectedIndexChanged, which writes the
				// same value back to the device's list.
				if (this.Device.Record_SequenzDataList != null) m_oCmBImageProcess.SelectedIndex = (int)this.Device.Record_SequenzDataList.DisplayImage_Process;

				m_oColHTitle.Text				= this.Device.Translate("CommonTitle.Variables", "Variablen");
				m_oColHValue.Text				= this.Device.Translate("CommonTitle.Value", "Wert");
				m_oColStatusName.Text			= this.Device.Translate("CommonTitle.Status", "Status");
				m_oColStatusValue.Text			= this.Device.Translate("CommonTitle.Value", "Wert");

				// Clearing both lists makes UpdateRecordData add the rows again with the new
				// titles; m_bForceRedraw below makes that happen on the next pass even when the
				// frame counter is unchanged, as long as a frame image is present.
				m_oLstVStatus.Items.Clear();
				m_strImageNumber				= this.Device.Translate("CommonTitle.ImageNumber",				"Bildnummer");
				m_strImageTime					= this.Device.Translate("CommonTitle.ImageTime",				"Bildzeit (absolut)");
				m_strImageTimeToTrigger			= this.Device.Translate("CommonTitle.ImageTimeToTrigger",		"Bildzeit (relativ zu Trigger)");
				m_strImageTimeToReference		= this.Device.Translate("CommonTitle.ImageTimeToReference",		"Bildzeit (relativ zu 0-Marke)");
				m_strImageMaxDuration			= this.Device.Translate("CommonTitle.ImageMaxDuration",			"Max. Aufnahmedauer");

				m_oLstVIOList.Items.Clear();
				m_strIO_E1						= this.Device.Translate("CommonTitle.IO_E1", "Eingang E1");
				m_strIO_E2						= this.Device.Translate("CommonTitle.IO_E2", "Eingang E2");

				m_oMnuItem_SaveImage.Text		= this.Device.Translate("CommonTitle.SaveImage", "Bild speichern");

				m_bForceRedraw					= true;
				DisplayUpdateControls();
			}
		}

		public event System.EventHandler SelectedIndexChanged;
		/// <summary>
		/// Forwards the parent tab page's event with its original sender and arguments.
		/// </summary>
		private void OnSelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			if( SelectedIndexChanged != null ){SelectedIndexChanged(sender, e);}
		}

		public event System.EventHandler TabPageSelected;
		private void OnTabPageSelected(System.Object sender, System.EventArgs e)
		{
			// Both flags are set so that the next pass fetches the frame's image again and redraws
			// it, even when the counter has not changed.
			m_bForceGetImage	= true;
			m_bForceRedraw		= true;

			UpdateData(false);

			if( TabPageSelected != null ){TabPageSelected(sender, e);}
		}

		public event System.EventHandler TabPageDeSelected;
		private void OnTabPageDeSelected(System.Object sender, System.EventArgs e)
		{
			if( TabPageDeSelected != null ){TabPageDeSelected(sender, e);}
		}

		public void LoadPreferences(string strFamilyPath)
		{
		}

		public void SavePreferences(string strFamilyPath)
		{
		}

		/// <summary>
		/// Redraws the control and then raises DisplayUpdate with null event arguments.
		/// </summary>
		public void DisplayUpdateControls()
		{
			UpdateData(false);
			if( DisplayUpdate != null ){DisplayUpdate(this, null);}
		}
		public event System.EventHandler DisplayUpdate;

		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		/// <summary>
		/// Invoke is synchronous, so a caller on another thread waits until the UI thread has
		/// finished the worker.
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			if (this.InvokeRequired) 
			{
				this.Invoke( new UpdateDataInvoker( UpdateData_Worker ), new object[] { saveandvalidate } );
			}
			else
			{
				UpdateData_Worker(saveandvalidate);
			}
		}

		protected void UpdateData_Worker( bool saveandvalidate )
		{
			// Only the display direction is handled; with saveandvalidate true the worker returns
			// at once.
			if (saveandvalidate) return;

			if (m_oDevice != null)	m_oLblDeviceTitle.Text	= m_oDevice.DeviceName;

			// Shows the frame again at the last stored times, so every refresh path redraws the
			// same frame.
			OnDisplayRecordData(this, new DisplayDataEventArgs(m_oCurrentTime, m_oReferenceTime));
		}

		/// <summary>
		/// 1 means detached: only the title and the image are shown. Any other value means live or
		/// docked: the toolbar, the I/O panel and the splitter are shown and the title is hidden.
		/// </summary>
		protected int m_iDisplay_Style = 0;
		public int DisplayStyle
		{
			get { return m_iDisplay_Style; }
			set
			{
				m_iDisplay_Style = value;
				if (m_iDisplay_Style == 1)
				{
					// Detach
					m_oPnlVideoTitel.Show();
					m_oPnlPlayerToolbar.Hide();
					m_oPnlIOStatus.Hide();
					m_oSplitter.Hide();
				}
				else
				{
					// Live / Dock
					m_oPnlVideoTitel.Hide();
					m_oPnlPlayerToolbar.Show();
					m_oPnlIOStatus.Show();
					m_oSplitter.Show();
				}
				OnDisplayRecordData(this, new DisplayDataEventArgs(m_oCurrentTime, m_oReferenceTime));
			}
		}

		/// <summary>
		/// Live example: image panel 408 wide, I/O panel 240, title 16, image panel 320 high gives
		/// 648/336, about 1.93. The hidden title still counts, because its Height keeps its value.
		/// Detached example: a 640x480 frame with the title gives 640/496, about 1.29. The result
		/// falls back to 4/3 when called off the UI thread, when no image is loaded or when an
		/// exception occurs.
		/// </summary>
		public double DisplayPreferredAspectRatio
		{
			get
			{
				try
				{
					if( !InvokeRequired )
					{
						if (DisplayStyle == 0)								// Live
						{
							if (m_oSequenzDataImage != null)
							{
								return ((double)m_oPnlImage.Width + (double)m_oPnlIOStatus.Width) /
									   ((double)m_oPnlVideoTitel.Height + (double)m_oPnlImage.Height);
							}
						}
						else												// Detach
						{
							if (m_oSequenzDataImage != null)
							{
								return (double)m_oSequenzDataImage.Width / 
									   ((double)m_oSequenzDataImage.Height + (double)m_oPnlVideoTitel.Height);
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Trace.WriteLine("DisplayPreferredAspectRatio exception: " + ex.Message);
				}
				return 4.0 / 3.0;
			}
		}

		public event System.EventHandler Device_PlayerCtrl_EventHandler ;


		public bool IsUsed() { return true; }
		

		public object InterfaceFunction( int iFunctionIndex, object oFunctionData)
		{
			return null;
		}
		#endregion

		#region IDevice_RecordCtrl Implementation
		/// <summary>
		/// Ignores live data; this control shows recorded frames only.
		/// </summary>
		public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
		{
		}

		/// <summary>
		/// Image of the frame that was last loaded; it is put into the picture box, and the image
		/// the box showed before is disposed when it is replaced.
		/// </summary>
		private System.Drawing.Image	m_oSequenzDataImage			= null;
		/// <summary>
		/// Counter of the frame that was last loaded; a different counter means a new frame. It is
		/// set to -1 after a lookup finds no frame.
		/// </summary>
		protected long					m_lSequenzDataCounter		= 0;
		/// <summary>
		/// Loads the image again even when the counter matches; cleared when the image is loaded.
		/// </summary>
		private bool					m_bForceGetImage			= false;
		/// <summary>
		/// Runs the sizing, the image assignment and the status rows again without a new frame;
		/// cleared once they have run.
		/// </summary>
		private bool					m_bForceRedraw				= false;

		/// <summary>
		/// Frame time to show, set by OnDisplayRecordData and by Load; the reference time is
		/// subtracted from a frame's time for the fourth status row.
		/// </summary>
		private System.DateTime		m_oCurrentTime				= DateTime.MinValue;
		private System.DateTime		m_oReferenceTime			= DateTime.MinValue;

		/// <summary>
		/// Guarded by a Monitor on this. Because Monitor is re-entrant on one thread, this flag is
		/// what stops a nested UpdateRecordData on the UI thread.
		/// </summary>
		protected bool					bShowData_Locked			= false;
		/// <summary>
		/// Taken with TryEnter so that an overlapping request is dropped instead of waiting for the
		/// lock.
		/// </summary>
		protected object				m_oUpdateRecordData_Locked	= new object();
		/// <summary>
		/// Created on first use and reused, so a delegate is not allocated for every frame.
		/// </summary>
		private MethodInvoker			m_oUpdateRecordData_Invoker = null;

		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			// While hidden the times are not stored either, so VisibleChanged later redraws at the
			// last time stored before the control was hidden.
			if (!Visible || e == null) return;

			// A frame that arrives while another one is being shown is skipped, not queued, and
			// its times are lost.
			if (!Monitor.TryEnter(m_oUpdateRecordData_Locked)) return;
			try
			{
				// The times are stored before the move to the UI thread, because UpdateRecordData
				// reads them from the fields.
				m_oCurrentTime	= e.FrameTime;
				m_oReferenceTime= e.ReferenceTime;
				if (InvokeRequired)
				{
					// Without a window handle Invoke would throw, so the request is dropped; while
					// the call blocks, the lock is still held and other callers are dropped.
					if (IsHandleCreated)
					{
						if (m_oUpdateRecordData_Invoker == null) m_oUpdateRecordData_Invoker = new MethodInvoker(UpdateRecordData);
						this.Invoke( m_oUpdateRecordData_Invoker );
					}
				}
				else UpdateRecordData();
			}
			finally
			{
				Monitor.Exit(m_oUpdateRecordData_Locked);
			}
		}

		protected void UpdateRecordData()
		{
			Monitor.Enter(this);
			try
			{
				// Checking and setting the flag under one lock lets only one caller pass.
				if (!Visible || bShowData_Locked) return;
				bShowData_Locked = true;
			}
			finally
			{
				Monitor.Exit(this);
			}

			bool updateImageCtrl		= false;
			bool updateStatusCtrl		= false;
			bool updateIOCtrl			= false;

			// Layout is suspended while the box sizes and the list rows change, and it is resumed
			// after the try block.
			this.SuspendLayout();
			try
			{
				ISequenzDataList oSequenzDataList = m_oDevice.Record_SequenzDataList;
				if (oSequenzDataList != null)
				{
					// A result that is not a Device_SequenzData is treated like a missing frame.
					Device_SequenzData oSequenzData = oSequenzDataList.GetSequenzData(m_oCurrentTime) as Device_SequenzData;
					if (oSequenzData != null)
					{
						// For a disposed frame nothing is changed, and the force flags stay set
						// for the next pass.
						if (!oSequenzData.IsDisposed())
						{
							bool bDisplayUpdate = false;
							if ( oSequenzData.Counter != m_lSequenzDataCounter || m_bForceGetImage )
							{
								m_bForceGetImage				= false;
								m_lSequenzDataCounter			= oSequenzData.Counter;
								m_oSequenzDataImage				= oSequenzData.Image;
								bDisplayUpdate					= true;
							}
							if (m_oSequenzDataImage != null)
							{
								if (bDisplayUpdate || m_bForceRedraw)
								{
									bDisplayUpdate				= true;
									m_bForceRedraw				= false;

									// Image anzeigen
									bool reAlloc = false;
									// The box is resized when it has no image yet, when the frame
									// size changed, when it is larger than the panel in either
									// dimension, or when it is smaller in both; a fitted box
									// touches at least one panel edge, so it is resized only when
									// needed.
									if (m_oImageCtrl.Image == null) reAlloc = true; 
									else if (m_oImageCtrl.Image.Width !=  m_oSequenzDataImage.Width || m_oImageCtrl.Image.Height !=  m_oSequenzDataImage.Height) reAlloc = true;
									else if (m_oImageCtrl.Width > m_oPnlImage.Width || m_oImageCtrl.Height > m_oPnlImage.Height) reAlloc = true;
									else if (m_oImageCtrl.Width < m_oPnlImage.Width && m_oImageCtrl.Height < m_oPnlImage.Height) reAlloc = true;
							
									if (reAlloc)
									{
										m_oImageCtrl.Image	= null;
										if (m_oImageCtrl.Left != 0) m_oImageCtrl.Left = 0;
										if (m_oImageCtrl.Top != 0) m_oImageCtrl.Top = 0;

										double dStreamAspectRatio	= (double)m_oSequenzDataImage.Width / 
											(double)m_oSequenzDataImage.Height;
										double dCtrlAspectRatio		= (double)m_oPnlImage.Width / 
											(double)m_oPnlImage.Height;
										// Example: a 640x480 frame (1.333) in a 408x320 panel
										// (1.275) takes the width branch, giving 408 x
										// (int)(408/1.333) = 408x306; in a 500x300 panel (1.667)
										// it takes the height branch, giving 400x300.
										if (dStreamAspectRatio >= dCtrlAspectRatio)
										{
											m_oImageCtrl.Width		= m_oPnlImage.Width;
											m_oImageCtrl.Height		= (int)((double)m_oImageCtrl.Width / dStreamAspectRatio);
										}
										else
										{
											m_oImageCtrl.Height		= m_oPnlImage.Height;
											m_oImageCtrl.Width		= (int)((double)m_oImageCtrl.Height * dStreamAspectRatio);
										}
									}

									// The previous image is disposed only after the new one has
									// been assigned, and only when it is a different object.
									Image oldImage		= m_oImageCtrl.Image;
									m_oImageCtrl.Image	= m_oSequenzDataImage;
									if ((m_oImageCtrl.Image != oldImage) && (oldImage != null))
									{
										oldImage.Dispose();
										oldImage = null;
									}
								}
							}
							else
							{
								m_oImageCtrl.Image = null;
							}

							// Count is read before rows are added, and row i is added only while
							// Count <= i, so on the first pass the rows are appended in order 0 to
							// 3; later passes only rewrite changed values.
							int Count=m_oLstVStatus.Items.Count;

							if (bDisplayUpdate)
							{
								string newValue = "";

								m_oLstVStatus.SuspendLayout();

								newValue = oSequenzData.Counter.ToString();
								if (Count < 1)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageNumber));
									m_oLstVStatus.Items[0].SubItems.Add(newValue);
									updateStatusCtrl = true;
								}
								else if (m_oLstVStatus.Items[0].SubItems[1].Text != newValue)
								{
									m_oLstVStatus.Items[0].SubItems[1].Text = newValue;
									updateStatusCtrl = true;
								}

								newValue = FormatDateTime(oSequenzData.Time);
								if (Count < 2)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTime));
									m_oLstVStatus.Items[1].SubItems.Add(newValue);
									updateStatusCtrl = true;
								}
								else if (m_oLstVStatus.Items[1].SubItems[1].Text != newValue)
								{
									m_oLstVStatus.Items[1].SubItems[1].Text = newValue;
									updateStatusCtrl = true;
								}

								newValue = FormatTimeSpan(oSequenzData.TimeSpan_TimeToTrigger);
								if (Count < 3)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTimeToTrigger));
									m_oLstVStatus.Items[2].SubItems.Add(newValue);
									updateStatusCtrl = true;
								}
								else if (m_oLstVStatus.Items[2].SubItems[1].Text != newValue)
								{
									m_oLstVStatus.Items[2].SubItems[1].Text = newValue;
									updateStatusCtrl = true;
								}

								// The reference row is the frame time minus m_oReferenceTime; for
								// example a frame 2.5 s after the reference shows 00:00:02.500000.
								newValue = FormatTimeSpan(oSequenzData.Time-m_oReferenceTime);
								if (Count < 4)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTimeToReference));
									m_oLstVStatus.Items[3].SubItems.Add(newValue);
									updateStatusCtrl = true;
								}
								else if (m_oLstVStatus.Items[3].SubItems[1].Text != newValue)
								{
									m_oLstVStatus.Items[3].SubItems[1].Text = newValue;
									updateStatusCtrl = true;
								}

								m_oLstVStatus.ResumeLayout();

								ISequenzData_IOList oIOList = oSequenzData.IOList;
								if (oIOList != null)
								{
									// When the entry count differs the list is rebuilt; otherwise
									// rows are updated in place by position.
									if (oIOList.Count != m_oLstVIOList.Items.Count) m_oLstVIOList.Items.Clear();

									int q = oIOList.Count;
									for (int i = 0; i < q; i++)
									{
										ISequenzData_IOData oIOEntry = oIOList[i] as ISequenzData_IOData;
										if (oIOEntry != null)
										{
											int			Q	=	m_oLstVIOList.Items.Count;
											string		p = oIOEntry.Name;
											string		v = oIOEntry.Value.ToString();
											if (i >= Q)
											{
												m_oLstVIOList.Items.Add(new ListViewItem(p));
												// State image 1 marks a value of zero and image 2
												// any other value.
												if ((double)oIOEntry.Value == 0) m_oLstVIOList.Items[i].StateImageIndex = 1; else m_oLstVIOList.Items[i].StateImageIndex = 2;
												m_oLstVIOList.Items[i].SubItems.Add(v);
											}
											else
											{
												if ((double)oIOEntry.Value == 0) m_oLstVIOList.Items[i].StateImageIndex = 1; else m_oLstVIOList.Items[i].StateImageIndex = 2;
												m_oLstVIOList.Items[i].SubItems[1].Text = v;
											}
										}
									}
								}
								else if (m_oLstVIOList.Items.Count > 0)
								{
									m_oLstVIOList.Items.Clear();
									updateIOCtrl = true;
								}
							}
							else
							{
								// Without a new frame or a forced redraw only the reference row is
								// refreshed, because the reference time can change while the frame
								// stays the same; this happens only once all four rows exist.
								string newValue = FormatTimeSpan(oSequenzData.Time-m_oReferenceTime);
								if (Count >= 4 && m_oLstVStatus.Items[3].SubItems[1].Text != newValue)
								{
									m_oLstVStatus.Items[3].SubItems[1].Text = newValue;
									updateStatusCtrl = true;
								}
							}
						}
					}
					else
					{
						// With no frame at this time the counter becomes -1 and the next frame is
						// force-loaded, even if its counter equals the old one; the image and both
						// lists are cleared.
						m_lSequenzDataCounter			= -1;
						m_bForceGetImage				= true;
						m_oImageCtrl.Image				= null;
						updateImageCtrl					= true;

						m_oLstVStatus.Items.Clear();
						updateStatusCtrl				= true;

						m_oLstVIOList.Items.Clear();
						updateIOCtrl					= true;
					}
				}
			}
			catch (System.Exception ex)
			{
				// The exception is only traced; layout is still resumed and the flag is still
				// cleared below.
				System.Diagnostics.Trace.WriteLine("UpdateRecordData Exception: " + ex.Message);		
			}
			this.ResumeLayout();

			if (m_oImageCtrl != null)
			{
				// Update paints invalidated areas at once; the lists are updated only in the live
				// style, where they are visible.
				if (updateImageCtrl) m_oImageCtrl.Update();
			}

			if (DisplayStyle == 0)
			{
				if (m_oLstVStatus != null)
				{
					if (updateStatusCtrl) m_oLstVStatus.Update();
				}
				if (m_oLstVIOList != null)
				{
					if (updateIOCtrl) m_oLstVIOList.Update();
				}
			}

			Monitor.Enter(this);
			try
			{
				bShowData_Locked		= false;
			}
			finally
			{
				Monitor.Exit(this);
			}
		}
		#endregion
		#region Video Player Load/Visible
		/// <summary>
		/// Combo index, equal to the list's eImageProcess value.
		/// </summary>
		private int m_iImageProcess = 0;
		private void Device_PlayerCtrl_Load(object sender, System.EventArgs e)
		{
			m_bForceRedraw = true;
			if (m_oDevice == null) return;

			Device_SequenzDataList oDevice_Record_SequenzDataList = m_oDevice.Device_Record_SequenzDataList;
			if (oDevice_Record_SequenzDataList != null)
			{
				m_iImageProcess				= (int)oDevice_Record_SequenzDataList.DisplayImage_Process;
                // Setting the index raises SelectedIndexChanged, which writes the same value back
                // to the list.
                m_oCmBImageProcess.SelectedIndex = m_iImageProcess;
				// Playback starts at the earliest time in the recorded list.
				m_oCurrentTime				= oDevice_Record_SequenzDataList.GetMinTime();
			}

			// Same parent search as in Dispose, so the handlers subscribed here are the ones
			// removed there.
			Control oTabPageParent		= Parent;
			bool	bGotTabPageParent	= false;
			while (oTabPageParent != null)
			{
				if (oTabPageParent is ITabPage_BasicCtrl)
				{
					bGotTabPageParent = true;
					break;
				}
				oTabPageParent = oTabPageParent.Parent;
			}
			
			if (bGotTabPageParent)
			{
				((ITabPage_BasicCtrl)oTabPageParent).SelectedIndexChanged	+= new System.EventHandler (this.OnSelectedIndexChanged);
				((ITabPage_BasicCtrl)oTabPageParent).TabPageSelected		+= new System.EventHandler (this.OnTabPageSelected);
				((ITabPage_BasicCtrl)oTabPageParent).TabPageDeSelected		+= new System.EventHandler (this.OnTabPageDeSelected);
			}

			DisplayUpdateControls();
		}

		private void Device_PlayerCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible)
			{
				m_bForceRedraw = true;
				DisplayUpdateControls();
			}
		}
		#endregion

		/// <summary>
		/// Moving the splitter changes the image panel's size, so the box is fitted again.
		/// </summary>
		private void m_oSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		private void Device_PlayerCtrl_SizeChanged(object sender, System.EventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		protected string FormatDateTime(System.DateTime oTime)
		{
			// The culture's default date-and-time text plus six fractional digits; a time ending
			// in 12:00:01.25 ends in 12:00:01.250000.
			return oTime.ToString()+"."+oTime.ToString("ffffff"); 
		}
		protected string FormatTimeSpan(System.TimeSpan oTimeSpan)
		{
			string strValue				= oTimeSpan.ToString();
			int strValueLength			= strValue.Length;
			// TimeSpan.ToString gives "hh:mm:ss" (8 characters) or adds seven fractional digits;
			// dropping the last one leaves six, matching FormatDateTime. For example
			// 00:00:02.5000000 becomes 00:00:02.500000.
			if (strValueLength > 8)	strValue = strValue.Remove(strValueLength-1, 1);
			return strValue;	
		}

		private void m_oCmBImageProcess_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iImageProcess = m_oCmBImageProcess.SelectedIndex;
			// The selected index is stored on the device's list as an eImageProcess value.
			if (m_oDevice != null) m_oDevice.Device_Record_SequenzDataList.DisplayImage_Process = (eImageProcess)m_iImageProcess;
		}

		protected virtual void OnDisplayStyleChanged(object sender, System.EventArgs e)
		{
			// A display-style change can alter the image, so it is fetched again and redrawn.
			m_bForceGetImage	= true;
			m_bForceRedraw		= true;
			DisplayUpdateControls();
		}

		#region Save Context Menu
		private void m_oMnuItem_SaveImage_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if (m_oDevice == null) return;
				ISequenzDataList oSequenzDataList = m_oDevice.Record_SequenzDataList;
				if (oSequenzDataList != null)
				{
					// The frame is looked up again for m_oCurrentTime, and the image saved is that
					// frame's, not the picture box's.
					Device_SequenzData oSequenzData = oSequenzDataList.GetSequenzData(m_oCurrentTime) as Device_SequenzData;
					if (oSequenzData != null && !oSequenzData.IsDisposed())
					{
						Bitmap oSequenzDataImage = oSequenzData.Image;
						if (oSequenzDataImage != null)
						{
							// The file name is device name, frame time and "#counter"; invalid
							// path characters and : \ / * ? become '_', so a time 12:30:05 appears
							// as 12_30_05.
							string strFileName	= m_oDevice.DeviceName + " " + oSequenzData.Time + " #" + oSequenzData.Counter + ".jpg";
							for (int i = 0; i < System.IO.Path.InvalidPathChars.Length; ++i) strFileName = strFileName.Replace(System.IO.Path.InvalidPathChars[i], '_');
							strFileName = strFileName.Replace(':', '_');
							strFileName = strFileName.Replace('\\', '_');
							strFileName = strFileName.Replace('/', '_');
							strFileName = strFileName.Replace('*', '_');
							strFileName = strFileName.Replace('?', '_');

							SaveFileDialog oSaveFileDialog = new SaveFileDialog();
							oSaveFileDialog.DefaultExt		= "jpg";
							oSaveFileDialog.AddExtension	= true;
							oSaveFileDialog.Filter			= this.Device.Translate("FileFilter.JPEG", "Bild (*.jpg)|*.jpg");
							oSaveFileDialog.FilterIndex		= 0;
							oSaveFileDialog.FileName		= strFileName;

							// When the dialog is cancelled the method returns without saving.
							if (oSaveFileDialog.ShowDialog() != DialogResult.OK) return;

							oSequenzDataImage.Save(oSaveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// Save errors are only traced; nothing is shown to the user.
				System.Diagnostics.Trace.WriteLine("m_oMnuItem_SaveImage_Click: " + ex.Message);		
			}
		}
		#endregion
	}
}
