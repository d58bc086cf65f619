/*
 * Shows the newest record of a device's live sequence list in a WinForms control: its image is
 * fitted into a panel, with an optional histogram, a status list holding counter and time, and a
 * list of IO values. Device events (live data received, display style changed, language changed)
 * and the host's tab-page and visibility events mostly lead to UpdateLiveData. That method runs
 * UpdateLiveData_Worker on the UI thread and waits up to 500 ms for it to signal an
 * AutoResetEvent. The worker locks the list's SyncRoot, reads the last entry and redraws only when
 * its counter changed or a force flag is set. The constructor subscribes to the device events,
 * Load subscribes to the nearest tab-page parent, and Dispose(true) removes both.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using IDevice_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice;
using IDevice_LiveCtrl_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_LiveCtrl;
using ITranslation_Provider = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider;
using ISequenzData_IOList_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData_IOList;
using ISequenzData_IOData_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzData_IOData;
using ISequenzDataList_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ISequenzDataList;
using IDevice_Parameter_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter;
using IDevice_Parameter_ID_Interface = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_Parameter_ID;

using Device_SequenzData = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_SequenzData;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Summary description for Device_LiveCtrl.
	/// </summary>
	public class Device_LiveCtrl : System.Windows.Forms.UserControl, IDevice_LiveCtrl_Interface, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_BasicCtrl, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl
	{
		/// <summary>
		/// Returns the stored concrete device through the interface type; the Translate calls cast
		/// it to ITranslation_Provider, so the device must implement that interface too.
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice Device
		{
			get { return m_oDevice; }
		}
		/// <summary>
		/// Label text for status row 0. It stays empty until Translate runs, and the worker reads
		/// it only when it creates the row.
		/// </summary>
		protected string m_strImageNumber = "";
		protected string m_strImageTime = "";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_oPnlVideoTitel;
		private System.Windows.Forms.Panel m_oPnlVideoTitel_Toolbar;
		private System.Windows.Forms.Panel m_oPnlImage;
		private System.Windows.Forms.PictureBox m_oImageCtrl;
		private System.Windows.Forms.Label m_oLblDeviceTitle;
		private System.Windows.Forms.ColumnHeader m_oColHTitle;
		private System.Windows.Forms.ColumnHeader m_oColHValue;
		private System.Windows.Forms.ColumnHeader m_oColStatusName;
		private System.Windows.Forms.ColumnHeader m_oColStatusValue;
		private System.Windows.Forms.Label m_oLblVideoTitle;
		private System.Windows.Forms.ListView m_oLstVStatus;
		private System.Windows.Forms.ListView m_oLstVIOList;
		private System.Windows.Forms.ImageList m_oImgLstVariables;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.Panel m_oPnlData;
		private Histogram_Ctrl m_oHistogram_Ctrl;
		private System.Windows.Forms.CheckBox m_oChBDisplayHistogram;
		private System.Windows.Forms.ComboBox m_oCmbBHistogramScale;
		private System.Windows.Forms.Panel m_oPnlHistogram;
		private System.Windows.Forms.Splitter m_oSplitterHistogram;
		private System.Windows.Forms.ComboBox m_oCmBImageProcess;
		private System.Windows.Forms.Label m_oLblVideoDisplay;
		private System.Windows.Forms.ContextMenu m_oCntxtMenu;
		private System.Windows.Forms.MenuItem m_oMnuItem_SaveImage;
		private System.Windows.Forms.Label m_oLblVideoTitle_Toolbar;
		private System.Windows.Forms.Label m_oLblDeviceTitle_Toolbar;

		/// <summary>
		/// Set once by the constructor, which rejects null, and cleared in Dispose; that is why the
		/// worker and the handlers check it for null.
		/// </summary>
		private Device_Device m_oDevice = null;
		/// <summary>
		/// Read by Translate and DisplayUpdateControls_Worker so that events arriving during or
		/// after teardown change nothing.
		/// </summary>
		private bool m_bIsDisposed = false;
		/// <summary>
		/// Makes the next worker pass copy the last record even when its Counter equals
		/// m_lSequenzDataCounter; one copy resets it to false.
		/// </summary>
		private bool m_bForceGetImage = true;
		/// <summary>
		/// Makes the worker reassign and refit the image and refresh the histogram without a new
		/// record; cleared after such a redraw.
		/// </summary>
		private bool m_bForceRedraw = false;

		/// <summary>
		/// Device_LiveCtrl / Constructor
		/// </summary>
		public Device_LiveCtrl(Device_Device oDevice)
		{
			// Required control variable
			if(oDevice == null)
				throw new System.ArgumentNullException("Device oDevice", "Device_LiveCtrl(): Contructor was called with null reference");
			// Stored before InitializeComponent and Translate because Translate reads Device and
			// would skip all text without it.
			m_oDevice = oDevice;

			// Controls must exist before Translate writes their texts and item lists.
			InitializeComponent();

			// Registrate at help system
			((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider)Device).AddHelpSupport(this);
            
			// Registrate at translation event
			m_oDevice.Translation_Host.LanguageChanged += new EventHandler(OnLanguageChanged);

			// Translate
			Translate();

			// Set the AutoSize mode of the PictureBox control.
			m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;

            // Registrate event for new live image received
            m_oDevice.LiveDataReceived += new EventHandler(OnLive_SequenzDataList_Changed);
            // Dispose(true) removes both handlers with new delegates of the same methods, which
            // matches because delegate equality compares target and method.
            m_oDevice.Live_SequenzDataList.DisplayStyleChanged += new EventHandler(OnDisplayStyleChanged);
        }

		/// <summary>
		/// ~Device_LiveCtrl / Destructor
		/// </summary>
		~Device_LiveCtrl()
		{
			// The finalizer calls Dispose(false), which leaves managed objects and controls alone.
			Dispose(false);
		}

		/// <summary>
		/// Dispose(disposing)
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Set first so that Translate and DisplayUpdateControls_Worker stop, even if an event
			// arrives while the rest of the teardown runs.
			m_bIsDisposed = true;

			// Finalizer path: it does no unsubscribing and touches no controls, and goes straight
			// to the base class.
			if(!disposing)
			{
				base.Dispose(disposing);
				return;
			}

			// Deregister from Help System
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 oHelpHost = Device as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
			// Deregistration needs the device to implement IHelp_Host_V0102; when it does not,
			// only a trace line is written.
			if(oHelpHost != null) 
				oHelpHost.RemoveHelpSupport(this);
			else
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());

			// Suche Parent nach dem die Events gehen
			Control oParent = Parent; 
			bool bParentFound = false;
			// Walks up the parent chain to the nearest ITabPage_BasicCtrl, the same search Load
			// does, so the handlers come off the tab page they were added to as long as the chain
			// has not changed.
			while(!(oParent == null || bParentFound))
			{
				if(oParent is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl)
					bParentFound = true;
				else
					oParent = oParent.Parent;
			}

			// Wenn TabPage gefunden dann deregistriere
			if(bParentFound)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl oTabPage = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl)oParent;

				// Deregistriere von Event
				oTabPage.SelectedIndexChanged			-= new EventHandler(OnSelectedIndexChanged);
				// Each removal uses a new delegate of the same method, which matches the one added
				// in Load.
				oTabPage.TabPageSelected				-= new EventHandler(OnTabPageSelected);
				oTabPage.TabPageDeSelected				-= new EventHandler(OnTabPageDeSelected);
			}

			// Release device
			if(m_oDevice != null)
			{
				// de register at view
				m_oDevice.LiveModeAutomatic_RemoveViewer(this);

				// Deregister translation from host
				if(m_oDevice.Translation_Host != null)
					m_oDevice.Translation_Host.LanguageChanged	-= new EventHandler(OnLanguageChanged);

                // Deregister event for new live image received
                m_oDevice.LiveDataReceived -= new EventHandler(OnLive_SequenzDataList_Changed);
                if(m_oDevice.Live_SequenzDataList != null)
                    m_oDevice.Live_SequenzDataList.DisplayStyleChanged -= new EventHandler(OnDisplayStyleChanged);
            }
			// Closes the wait handle UpdateLiveData waits on; setting it to null keeps it from
			// being closed twice.
			if(m_oUpdatingLiveData != null)
			{
				m_oUpdatingLiveData.Close();
				m_oUpdatingLiveData = null;
			}

			// After this, worker passes return at their null check and Translate skips its body.
			m_oDevice = null;
			if(m_oImageCtrl != null)
				m_oImageCtrl.Image = null;
			// The image belongs to the sequence record, so the reference is only dropped here, not
			// disposed.
			m_oSequenzDataImage = null;
			m_oSequenzDataIOList = null;

			// Always true at this point, since the false case returned above.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (Device_LiveCtrl));
            this.m_oPnlVideoTitel = new System.Windows.Forms.Panel();
            this.m_oLblDeviceTitle = new System.Windows.Forms.Label();
            this.m_oLblVideoTitle = new System.Windows.Forms.Label();
            this.m_oLstVIOList = new System.Windows.Forms.ListView();
            this.m_oColHTitle = new System.Windows.Forms.ColumnHeader();
            this.m_oColHValue = new System.Windows.Forms.ColumnHeader();
            this.m_oImgLstVariables = new System.Windows.Forms.ImageList(this.components);
            this.m_oPnlImage = new System.Windows.Forms.Panel();
            this.m_oImageCtrl = new System.Windows.Forms.PictureBox();
            this.m_oLstVStatus = new System.Windows.Forms.ListView();
            this.m_oColStatusName = new System.Windows.Forms.ColumnHeader();
            this.m_oColStatusValue = new System.Windows.Forms.ColumnHeader();
            this.m_oSplitter = new System.Windows.Forms.Splitter();
            this.m_oPnlData = new System.Windows.Forms.Panel();
            this.m_oPnlVideoTitel_Toolbar = new System.Windows.Forms.Panel();
            this.m_oLblDeviceTitle_Toolbar = new System.Windows.Forms.Label();
            this.m_oLblVideoTitle_Toolbar = new System.Windows.Forms.Label();
            this.m_oCmBImageProcess = new System.Windows.Forms.ComboBox();
            this.m_oLblVideoDisplay = new System.Windows.Forms.Label();
            this.m_oCmbBHistogramScale = new System.Windows.Forms.ComboBox();
            this.m_oChBDisplayHistogram = new System.Windows.Forms.CheckBox();
            this.m_oPnlHistogram = new System.Windows.Forms.Panel();
            this.m_oHistogram_Ctrl = new Histogram_Ctrl();
            this.m_oSplitterHistogram = new System.Windows.Forms.Splitter();
            this.m_oCntxtMenu = new System.Windows.Forms.ContextMenu();
            this.m_oMnuItem_SaveImage = new System.Windows.Forms.MenuItem();
            this.m_oPnlVideoTitel.SuspendLayout();
            this.m_oPnlImage.SuspendLayout();
            this.m_oPnlData.SuspendLayout();
            this.m_oPnlVideoTitel_Toolbar.SuspendLayout();
            this.m_oPnlHistogram.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPnlVideoTitel
            // 
            this.m_oPnlVideoTitel.Controls.Add(this.m_oLblDeviceTitle);
            this.m_oPnlVideoTitel.Controls.Add(this.m_oLblVideoTitle);
            this.m_oPnlVideoTitel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlVideoTitel.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlVideoTitel.Name = "m_oPnlVideoTitel";
            this.m_oPnlVideoTitel.Size = new System.Drawing.Size(728, 16);
            this.m_oPnlVideoTitel.TabIndex = 0;
            // 
            // m_oLblDeviceTitle
            // 
            this.m_oLblDeviceTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceTitle.Location = new System.Drawing.Point(200, 0);
            this.m_oLblDeviceTitle.Name = "m_oLblDeviceTitle";
            this.m_oLblDeviceTitle.Size = new System.Drawing.Size(528, 16);
            this.m_oLblDeviceTitle.TabIndex = 1;
            this.m_oLblDeviceTitle.Text = "SBO..-M 1";
            this.m_oLblDeviceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblVideoTitle
            // 
            this.m_oLblVideoTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oLblVideoTitle.Location = new System.Drawing.Point(0, 0);
            this.m_oLblVideoTitle.Name = "m_oLblVideoTitle";
            this.m_oLblVideoTitle.Size = new System.Drawing.Size(200, 16);
            this.m_oLblVideoTitle.TabIndex = 0;
            this.m_oLblVideoTitle.Text = "Video:";
            this.m_oLblVideoTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLstVIOList
            // 
            this.m_oLstVIOList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColHTitle,
            this.m_oColHValue});
            this.m_oLstVIOList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLstVIOList.GridLines = true;
            this.m_oLstVIOList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_oLstVIOList.Location = new System.Drawing.Point(0, 64);
            this.m_oLstVIOList.Name = "m_oLstVIOList";
            this.m_oLstVIOList.Size = new System.Drawing.Size(728, 72);
            this.m_oLstVIOList.SmallImageList = this.m_oImgLstVariables;
            this.m_oLstVIOList.StateImageList = this.m_oImgLstVariables;
            this.m_oLstVIOList.TabIndex = 1;
            this.m_oLstVIOList.View = System.Windows.Forms.View.Details;
            // 
            // m_oColHTitle
            // 
            this.m_oColHTitle.Text = "Variablen:";
            this.m_oColHTitle.Width = 200;
            // 
            // m_oColHValue
            // 
            this.m_oColHValue.Text = "Wert";
            this.m_oColHValue.Width = 180;
            // 
            // m_oImgLstVariables
            // 
            this.m_oImgLstVariables.ImageSize = new System.Drawing.Size(16, 16);
            this.m_oImgLstVariables.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstVariables.ImageStream")));
            this.m_oImgLstVariables.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_oPnlImage
            // 
            this.m_oPnlImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPnlImage.Controls.Add(this.m_oImageCtrl);
            this.m_oPnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlImage.Location = new System.Drawing.Point(0, 232);
            this.m_oPnlImage.Name = "m_oPnlImage";
            this.m_oPnlImage.Size = new System.Drawing.Size(728, 208);
            this.m_oPnlImage.TabIndex = 1;
            // 
            // m_oImageCtrl
            // 
            this.m_oImageCtrl.Location = new System.Drawing.Point(0, 0);
            this.m_oImageCtrl.Name = "m_oImageCtrl";
            this.m_oImageCtrl.Size = new System.Drawing.Size(232, 200);
            this.m_oImageCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_oImageCtrl.TabIndex = 3;
            this.m_oImageCtrl.TabStop = false;
            // 
            // m_oLstVStatus
            // 
            this.m_oLstVStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColStatusName,
            this.m_oColStatusValue});
            this.m_oLstVStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oLstVStatus.GridLines = true;
            this.m_oLstVStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_oLstVStatus.Location = new System.Drawing.Point(0, 0);
            this.m_oLstVStatus.Name = "m_oLstVStatus";
            this.m_oLstVStatus.Size = new System.Drawing.Size(728, 64);
            this.m_oLstVStatus.TabIndex = 0;
            this.m_oLstVStatus.View = System.Windows.Forms.View.Details;
            // 
            // m_oColStatusName
            // 
            this.m_oColStatusName.Text = "Status:";
            this.m_oColStatusName.Width = 200;
            // 
            // m_oColStatusValue
            // 
            this.m_oColStatusValue.Text = "Wert";
            this.m_oColStatusValue.Width = 180;
            // 
            // m_oSplitter
            // 
            this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oSplitter.Location = new System.Drawing.Point(0, 440);
            this.m_oSplitter.Name = "m_oSplitter";
            this.m_oSplitter.Size = new System.Drawing.Size(728, 8);
            this.m_oSplitter.TabIndex = 4;
            this.m_oSplitter.TabStop = false;
            this.m_oSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_oSplitter_SplitterMoved);
            // 
            // m_oPnlData
            // 
            this.m_oPnlData.Controls.Add(this.m_oLstVIOList);
            this.m_oPnlData.Controls.Add(this.m_oLstVStatus);
            this.m_oPnlData.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_oPnlData.Location = new System.Drawing.Point(0, 448);
            this.m_oPnlData.Name = "m_oPnlData";
            this.m_oPnlData.Size = new System.Drawing.Size(728, 136);
            this.m_oPnlData.TabIndex = 5;
            // 
            // m_oPnlVideoTitel_Toolbar
            // 
            this.m_oPnlVideoTitel_Toolbar.AutoScroll = true;
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oLblDeviceTitle_Toolbar);
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oLblVideoTitle_Toolbar);
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oCmBImageProcess);
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oLblVideoDisplay);
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oCmbBHistogramScale);
            this.m_oPnlVideoTitel_Toolbar.Controls.Add(this.m_oChBDisplayHistogram);
            this.m_oPnlVideoTitel_Toolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlVideoTitel_Toolbar.DockPadding.Left = 5;
            this.m_oPnlVideoTitel_Toolbar.Location = new System.Drawing.Point(0, 16);
            this.m_oPnlVideoTitel_Toolbar.Name = "m_oPnlVideoTitel_Toolbar";
            this.m_oPnlVideoTitel_Toolbar.Size = new System.Drawing.Size(728, 48);
            this.m_oPnlVideoTitel_Toolbar.TabIndex = 1;
            // 
            // m_oLblDeviceTitle_Toolbar
            // 
            this.m_oLblDeviceTitle_Toolbar.Location = new System.Drawing.Point(200, 0);
            this.m_oLblDeviceTitle_Toolbar.Name = "m_oLblDeviceTitle_Toolbar";
            this.m_oLblDeviceTitle_Toolbar.Size = new System.Drawing.Size(216, 21);
            this.m_oLblDeviceTitle_Toolbar.TabIndex = 1;
            this.m_oLblDeviceTitle_Toolbar.Text = "SBO..-M 1";
            this.m_oLblDeviceTitle_Toolbar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceTitle_Toolbar.Click += new System.EventHandler(this.m_oLblDeviceTitle_Toolbar_Click);
            // 
            // m_oLblVideoTitle_Toolbar
            // 
            this.m_oLblVideoTitle_Toolbar.Location = new System.Drawing.Point(0, 0);
            this.m_oLblVideoTitle_Toolbar.Name = "m_oLblVideoTitle_Toolbar";
            this.m_oLblVideoTitle_Toolbar.Size = new System.Drawing.Size(200, 21);
            this.m_oLblVideoTitle_Toolbar.TabIndex = 0;
            this.m_oLblVideoTitle_Toolbar.Text = "Video:";
            this.m_oLblVideoTitle_Toolbar.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblVideoTitle_Toolbar.Click += new System.EventHandler(this.m_oLblVideoTitle_Toolbar_Click);
            // 
            // m_oCmBImageProcess
            // 
            this.m_oCmBImageProcess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBImageProcess.Location = new System.Drawing.Point(88, 24);
            this.m_oCmBImageProcess.Name = "m_oCmBImageProcess";
            this.m_oCmBImageProcess.Size = new System.Drawing.Size(208, 21);
            this.m_oCmBImageProcess.TabIndex = 3;
            this.m_oCmBImageProcess.SelectedIndexChanged += new System.EventHandler(this.m_oCmBImageProcess_SelectedIndexChanged);
            // 
            // m_oLblVideoDisplay
            // 
            this.m_oLblVideoDisplay.Location = new System.Drawing.Point(0, 24);
            this.m_oLblVideoDisplay.Name = "m_oLblVideoDisplay";
            this.m_oLblVideoDisplay.Size = new System.Drawing.Size(88, 21);
            this.m_oLblVideoDisplay.TabIndex = 2;
            this.m_oLblVideoDisplay.Text = "Anzeige:";
            this.m_oLblVideoDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCmbBHistogramScale
            // 
            this.m_oCmbBHistogramScale.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmbBHistogramScale.Location = new System.Drawing.Point(416, 24);
            this.m_oCmbBHistogramScale.Name = "m_oCmbBHistogramScale";
            this.m_oCmbBHistogramScale.Size = new System.Drawing.Size(152, 21);
            this.m_oCmbBHistogramScale.TabIndex = 5;
            this.m_oCmbBHistogramScale.SelectedIndexChanged += new System.EventHandler(this.m_oCmbBHistogramScale_SelectedIndexChanged);
            // 
            // m_oChBDisplayHistogram
            // 
            this.m_oChBDisplayHistogram.Location = new System.Drawing.Point(304, 24);
            this.m_oChBDisplayHistogram.Name = "m_oChBDisplayHistogram";
            this.m_oChBDisplayHistogram.Size = new System.Drawing.Size(112, 21);
            this.m_oChBDisplayHistogram.TabIndex = 4;
            this.m_oChBDisplayHistogram.Text = "Histogramm";
            this.m_oChBDisplayHistogram.CheckedChanged += new System.EventHandler(this.m_oChBDisplayHistogram_CheckedChanged);
            // 
            // m_oPnlHistogram
            // 
            this.m_oPnlHistogram.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPnlHistogram.Controls.Add(this.m_oHistogram_Ctrl);
            this.m_oPnlHistogram.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlHistogram.Location = new System.Drawing.Point(0, 64);
            this.m_oPnlHistogram.Name = "m_oPnlHistogram";
            this.m_oPnlHistogram.Size = new System.Drawing.Size(728, 168);
            this.m_oPnlHistogram.TabIndex = 2;
            // 
            // m_oHistogram_Ctrl
            // 
            this.m_oHistogram_Ctrl.AxisColor = System.Drawing.Color.Black;
            this.m_oHistogram_Ctrl.DisplayType_VerticalScale = Histogram_Ctrl.eDisplayType_VerticalScale.Rel_Log;
            this.m_oHistogram_Ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oHistogram_Ctrl.InnerColor = System.Drawing.Color.White;
            this.m_oHistogram_Ctrl.Location = new System.Drawing.Point(0, 0);
            this.m_oHistogram_Ctrl.Name = "m_oHistogram_Ctrl";
            this.m_oHistogram_Ctrl.Size = new System.Drawing.Size(726, 166);
            this.m_oHistogram_Ctrl.TabIndex = 0;
            this.m_oHistogram_Ctrl.ValueColor = System.Drawing.SystemColors.HotTrack;
            // 
            // m_oSplitterHistogram
            // 
            this.m_oSplitterHistogram.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oSplitterHistogram.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oSplitterHistogram.Location = new System.Drawing.Point(0, 232);
            this.m_oSplitterHistogram.Name = "m_oSplitterHistogram";
            this.m_oSplitterHistogram.Size = new System.Drawing.Size(728, 8);
            this.m_oSplitterHistogram.TabIndex = 3;
            this.m_oSplitterHistogram.TabStop = false;
            this.m_oSplitterHistogram.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_oSplitterHistogram_SplitterMoved);
            // 
            // m_oCntxtMenu
            // 
            this.m_oCntxtMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_oMnuItem_SaveImage});
            // 
            // m_oMnuItem_SaveImage
            // 
            this.m_oMnuItem_SaveImage.Index = 0;
            this.m_oMnuItem_SaveImage.Text = "Bild speichern";
            this.m_oMnuItem_SaveImage.Click += new System.EventHandler(this.m_oMnuItem_SaveImage_Click);
            // 
            // Device_LiveCtrl
            // 
            this.ContextMenu = this.m_oCntxtMenu;
            this.Controls.Add(this.m_oSplitterHistogram);
            this.Controls.Add(this.m_oPnlImage);
            this.Controls.Add(this.m_oPnlHistogram);
            this.Controls.Add(this.m_oPnlVideoTitel_Toolbar);
            this.Controls.Add(this.m_oSplitter);
            this.Controls.Add(this.m_oPnlVideoTitel);
            this.Controls.Add(this.m_oPnlData);
            this.Name = "Device_LiveCtrl";
            this.Size = new System.Drawing.Size(728, 584);
            this.VisibleChanged += new System.EventHandler(this.DeviceLiveCtrl_VisibleChanged);
            this.Load += new System.EventHandler(this.DeviceLiveCtrl_Load);
            this.SizeChanged += new System.EventHandler(this.Device_LiveCtrl_SizeChanged);
            this.m_oPnlVideoTitel.ResumeLayout(false);
            this.m_oPnlImage.ResumeLayout(false);
            this.m_oPnlData.ResumeLayout(false);
            this.m_oPnlVideoTitel_Toolbar.ResumeLayout(false);
            this.m_oPnlHistogram.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// EventHandler OnLanguagedChanged
		/// </summary>
		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			// Rebuilds every translated text, then forces a redraw.
			Translate();
		}

		/// <summary>
		/// Translate
		/// </summary>
		protected void Translate()
		{
			// Translate is also called from the language event, which may fire after Dispose.
			if(m_bIsDisposed)
				return;

			// Device is null after Dispose; all translations need it as ITranslation_Provider.
			if(Device != null)
			{
				// Translate columns of list boxes
				m_oColHValue.Text				= ((ITranslation_Provider)Device).Translate("CommonTitle.Value", "Wert");
				// The value column of both lists uses the same key and fallback text.
				m_oColStatusValue.Text			= ((ITranslation_Provider)Device).Translate("CommonTitle.Value", "Wert");

				// Translate display title
				m_oLblVideoDisplay.Text			= ((ITranslation_Provider)Device).Translate("CommonTitle.Display", "Anzeige:");

				// Translate combo box
				m_oCmBImageProcess.Items.Clear();
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipNone", "Original"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipNone", "Drehen 90° "));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipNone", "Drehen 180°"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipNone", "Drehen 270°"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipY", "Spiegeln Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipX", "Spiegeln X"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipXY", "Spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipX", "Drehen 90° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipX", "Drehen 180° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipX", "Drehen 270° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipY", "Drehen 90° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipY", "Drehen 180° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipY", "Drehen 270° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipXY", "Drehen 90° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipXY", "Drehen 180° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipXY", "Drehen 270° & spiegeln X&Y"));
				// Setting SelectedIndex fires m_oCmBImageProcess_SelectedIndexChanged, which
				// writes the index to m_oDevice.Device_Live_SequenzDataList.DisplayImage_Process.
				if(Device.Live_SequenzDataList != null) m_oCmBImageProcess.SelectedIndex = (int)Device.Live_SequenzDataList.DisplayImage_Process;	// the list's choice, which the image shows

				// Translate Histogram check box
				m_oChBDisplayHistogram.Text		= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oChBDisplayHistogram", "Histogramm");
	
				// Translate Histogram combo box
				int iHistogramScale = m_oCmbBHistogramScale.SelectedIndex;	// the choice shown before the items are refilled
				// The index saved just above is restored after the refill. On the first call it is
				// -1, so nothing is selected until Load sets index 4.
				m_oCmbBHistogramScale.Items.Clear();
				// Item order must follow Histogram_Ctrl.eDisplayType_VerticalScale, because the
				// selection handler casts the index straight to that enum.
				m_oCmbBHistogramScale.Items.Add(((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item0", "Linear bis 100%"));
				m_oCmbBHistogramScale.Items.Add(((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item1", "Linear bis 50%"));
				m_oCmbBHistogramScale.Items.Add(((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item2", "Linear bis 10%"));
				m_oCmbBHistogramScale.Items.Add(((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item3", "Linear dynamisch"));
				m_oCmbBHistogramScale.Items.Add(((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item4", "Logarithmisch bis 100%"));
				m_oCmbBHistogramScale.SelectedIndex = iHistogramScale;
		
				// Translate Image List
				m_oLstVStatus.Items.Clear();
				// The status rows are cleared and only re-created when the list has fewer rows
				// than needed, so they pick up the new labels on the next worker pass.
				m_strImageNumber				= ((ITranslation_Provider)Device).Translate("CommonTitle.ImageNumber", "Bildnummer");
				m_strImageTime					= ((ITranslation_Provider)Device).Translate("CommonTitle.ImageTime", "Bildzeit");
				// Emptied so that the worker's count check rebuilds every IO row with current
				// names.
				m_oLstVIOList.Items.Clear();

				// Translate context menu
				m_oMnuItem_SaveImage.Text		= ((ITranslation_Provider)Device).Translate("CommonTitle.SaveImage", "Bild speichern");

				// man müsste das Bild noch mal holen und darstellen
				m_bForceRedraw			= true;
				// m_bForceRedraw makes the worker set bNewLivedataImage when an image is held, and
				// that flag lets the rows cleared above be rebuilt without a new record.
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// LoadPreferences
		/// </summary>
		public void LoadPreferences(string strFamilyPath)
		{
		}

		/// <summary>
		/// SavePreferences
		/// </summary>
		public void SavePreferences(string strFamilyPath)
		{
		}
        
		/// <summary>
		/// DisplayUpdateControls
		/// </summary>
		public void DisplayUpdateControls()
		{
			// Invoke is synchronous, so a device thread that calls this blocks until the UI thread
			// has finished the worker.
			if(InvokeRequired)
				Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else
				DisplayUpdateControls_Worker();
		}
		protected void DisplayUpdateControls_Worker()
		{
			if(m_bIsDisposed)
				return;

			this.SuspendLayout();

			// Style 0 shows the full working layout with toolbar, data lists and optional
			// histogram. Style 1 shows only the title bar and image. Any other value leaves
			// visibility as it is.
			switch(m_iDisplay_Style)
			{
				// PanelWork
				case 0:
					// Toolbar and plain title bar show the same texts; only one of them is visible
					// at a time.
					m_oPnlVideoTitel.Hide();
					m_oPnlVideoTitel_Toolbar.Show();
					m_oLblVideoDisplay.Show();
					m_oCmBImageProcess.Show();
					// Histogram scale box, panel and splitter follow the check box flag.
					if(m_bShowHistogram)
					{
						m_oCmbBHistogramScale.Show();
						m_oPnlHistogram.Show();
						m_oSplitterHistogram.Show();
					}
					else
					{
						m_oCmbBHistogramScale.Hide();
						m_oPnlHistogram.Hide();
						m_oSplitterHistogram.Hide();
					}
					m_oPnlImage.Show();
					m_oPnlData.Show();
					m_oSplitter.Show();
					break;
				// PanelView
				case 1:
					m_oPnlVideoTitel_Toolbar.Hide();
					m_oPnlVideoTitel.Show();
					m_oLblVideoDisplay.Hide();
					m_oCmBImageProcess.Hide();
					// Clearing the flag also stops the worker from fetching or setting histogram
					// images while in view style.
					m_bShowHistogram = false;	// Histogram feature deaktivieren
					m_oPnlHistogram.Hide();
					m_oSplitterHistogram.Hide();
					m_oPnlImage.Show();
					m_oPnlData.Hide();
					m_oSplitter.Hide();
					break;
			}
	
			// No null check is needed after Dispose, because m_bIsDisposed is set before m_oDevice
			// is cleared and ends the method at the top.
			if(m_oDevice.DeviceOnline)
			{
				m_oLblVideoTitle.Text			= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oLblVideoTitle_Online", "Video (live):");
				m_oLblVideoTitle_Toolbar.Text	= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oLblVideoTitle_Online", "Video (live):");
				m_oColStatusName.Text			= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oColStatusName_Online", "Status (live):");
				m_oColHTitle.Text				= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oColHTitle_Online", "Variablen (live):");
			}
			else 
			{
				m_oLblVideoTitle.Text			= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oLblVideoTitle_Offline", "Video (Gerät getrennt):");
				m_oLblVideoTitle_Toolbar.Text	= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oLblVideoTitle_Offline", "Video (Gerät getrennt):");
				m_oColStatusName.Text			= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oColStatusName_Offline", "Status (Gerät getrennt):");
				m_oColHTitle.Text				= ((ITranslation_Provider)Device).Translate("Device_LiveCtrl.m_oColHTitle_Offline", "Variablen (Gerät getrennt):");
			}

			// Refreshes the device name and forces a live redraw while layout is suspended, so all
			// changes are laid out once on resume.
			UpdateData(false);

			this.ResumeLayout();

			// Raised after the layout resumes so subscribers see the final sizes; the event args
			// are null.
			DisplayUpdate_Raise();
		}

		/// <summary>
		/// Raised at the end of every DisplayUpdateControls_Worker pass.
		/// </summary>
		public event EventHandler DisplayUpdate;
		public void DisplayUpdate_Raise()
		{
			if(DisplayUpdate != null)
				DisplayUpdate(this, null);
		}

		/// <summary>
		/// UpdateData
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			// Runs in same thread as UserCtrl
			if(InvokeRequired)
				Invoke(new UpdateDataInvoker(UpdateData_Worker), new object[] {saveandvalidate});
			else
				UpdateData_Worker(saveandvalidate);
		}
		/// <summary>
		/// UpdateData_Worker
		/// </summary>
		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		/// <summary>
		/// With saveandvalidate true, nothing is saved; only the repaint is forced.
		/// </summary>
		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if(saveandvalidate)
			{
			}
			else
			{
				// Redraw name
				if(m_oDevice != null)
				{
					m_oLblDeviceTitle.Text = m_oDevice.DeviceName;
					m_oLblDeviceTitle_Toolbar.Text = m_oDevice.DeviceName;
				}

				// Forces the worker to redraw the current image even without a new record.
				m_bForceRedraw = true;
				UpdateLiveData();
			}
			this.Update();
		}

		/// <summary>
		/// OnDisplayData()
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnDisplayLiveData(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DisplayDataEventArgs e)
		{
			// Gives the live data display argument no use; it triggers the same refresh as a live
			// data event.
			UpdateLiveData();
		}

		/// <summary>
		/// IView_LiveCtrl_Interface.OnLive_SequenzData_Changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnLive_SequenzDataList_Changed(object sender, EventArgs e)
		{
			// Update / Repaint all views
			UpdateLiveData();
		}

		/// <summary>
		/// TryEnter on this object lets only one UpdateLiveData run at a time; callers that overlap
		/// sleep 30 ms and return instead of queuing, so a burst of events collapses into one
		/// update.
		/// </summary>
		protected object m_oUpdateLiveData_Locked = new object();
		/// <summary>
		/// Signalled by the worker's finally block; UpdateLiveData waits on it up to 500 ms, which
		/// paces the device-side caller to the UI.
		/// </summary>
		protected AutoResetEvent m_oUpdatingLiveData = new AutoResetEvent(false);
		protected void UpdateLiveData()
		{
			// Wenn Control nicht angezeigt wird dann brauchen wir auch nicht die Daten updaten
			if(!this.Visible)
			{
				// A hidden control skips the update, yet the 30 ms sleep still runs on the calling
				// thread, which may be the device's event thread.
				Thread.Sleep(30);
				return;
			}

			// Returns without updating when another caller holds the lock.
			if(!Monitor.TryEnter(m_oUpdateLiveData_Locked))
			{
				Thread.Sleep(30);
				return;
			}

			try // for try Monitor.Enter
			{
				try
				{
					if(this.InvokeRequired)
					{
						// Without a window handle BeginInvoke is skipped. The wait below then
						// takes the full 500 ms unless an earlier Set left the event signalled.
						if(this.IsHandleCreated)
						{
							// Runs in different thread and must be sync to control thread
							this.BeginInvoke(new MethodInvoker(UpdateLiveData_Worker));
						}
					}
					else
						UpdateLiveData_Worker();
					// After a synchronous worker run the event is already set, so this returns at
					// once and resets it.
					m_oUpdatingLiveData.WaitOne(500, false);
				}
				catch(Exception e) 
				{
					Trace.WriteLine("UpdateLiveData " + e.Message);
					// Setting the event leaves it signalled, so the next wait does not stall after
					// a failure.
					m_oUpdatingLiveData.Set();
				}
			} // finally try Monitor.Enter
			finally
			{
				Monitor.Exit(m_oUpdateLiveData_Locked);
			}
		}

		/// <summary>
		/// Starts at -1 so that the first record with any other counter counts as new.
		/// </summary>
		protected long					m_lSequenzDataCounter	= -1;
		protected DateTime				m_oSequenzDataTime		= new DateTime(0);
		/// <summary>
		/// Holds a clone of the record's IO list, so the list rows are filled after the SyncRoot
		/// lock is released.
		/// </summary>
		protected ISequenzData_IOList_Interface m_oSequenzDataIOList	= null;
		protected Image					m_oSequenzDataImage		= null;
		/// <summary>
		/// Guards m_oSequenzDataImage between the worker and DisplayPreferredAspectRatio; the
		/// latter only tries the lock and falls back to 4:3 when it is busy.
		/// </summary>
		protected object				m_oSequenzDataImageLock		= new object();
		protected void UpdateLiveData_Worker()
		{
			try
			{
				// Values
				bool bUpdateImageCtrl			= false;
				bool bLstVStatus_Update			= false;
				bool bLstVIOList_Update			= false;

				// Try
				try 
				{
					// After Dispose the worker does nothing; the finally block still signals the
					// waiting caller.
					if(m_oDevice == null)
					{
						Thread.Sleep(30);
						return;
					}

					// Init
					bUpdateImageCtrl		= false;
					bLstVStatus_Update		= false;
					bLstVIOList_Update		= false;

					// Suspend controls -> overflow suppression
					this.SuspendLayout();

					// get image of online device or history device
					ISequenzDataList_Interface oLiveObservedSequenzDataList = m_oDevice.Live_SequenzDataList;

					// Init
					Bitmap oLiveObservedSequenzDataImage = null;
					// True when a new record was copied; the redraw block also sets it when a
					// forced redraw happens, which lets the list rows update.
					bool bNewLivedataImage = false;
					// True only if a last record exists, is a Device_SequenzData and is not
					// disposed; otherwise the else branch clears the image and both lists.
					bool bHandleLiveData = false;

					// check observed sequnzdatalist
					if(oLiveObservedSequenzDataList != null)
					{
						// is already locked?
						if(!Monitor.TryEnter(((ICollection)oLiveObservedSequenzDataList).SyncRoot))
						{
							// Yes -> Try later
							this.ResumeLayout();
							// If the list is locked elsewhere, this pass gives up after 25 ms; the
							// finally block still releases the caller's wait.
							Thread.Sleep(25);
							return;
						}

						try // for Monitor.Enter
						{
							try 
							{
								// Check wether minimum one SequenzData is in list
								if(oLiveObservedSequenzDataList.Count - 1 >= 0)
								{
									// Get last sequenzdata
									Device_SequenzData oLastSequenzData = oLiveObservedSequenzDataList[oLiveObservedSequenzDataList.Count - 1] as Device_SequenzData;
									// Entries of any other type are treated like an empty list.
									if(oLastSequenzData != null)
									{
										if(!oLastSequenzData.IsDisposed())
										{
											// Update trace - counter
											if(oLastSequenzData.Counter != m_lSequenzDataCounter |
												m_bForceGetImage)
											{
												// The force flag is used by one copy. Example: with
												// counter 42 stored and no force, a later pass that
												// sees 42 skips the copy.
												m_bForceGetImage = false;

												// New data received -> Update
												bNewLivedataImage = true;
												// The counter, time and IO clone are copied while
												// SyncRoot is held, so they describe the same
												// record.
												m_lSequenzDataCounter = oLastSequenzData.Counter;
												m_oSequenzDataTime = oLastSequenzData.Time;
												if(oLastSequenzData.IOList != null)
													m_oSequenzDataIOList = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Data.Device_SequenzData_IOList)((ICloneable)oLastSequenzData.IOList).Clone();
												else
													m_oSequenzDataIOList = null;
												try
												{
													// Threadsave copy picture
													lock(m_oSequenzDataImageLock)
													{
														m_oSequenzDataImage = oLastSequenzData.Image;// Do not dispose image here since it is only a link to original image
													}
												}
												catch(Exception exc)
												{
													Trace.WriteLine("UpdateLiveData in getting new Live Data image " + exc.Message);
												}
											}
											// The histogram image is taken only when the histogram
											// is shown and there is something to draw; the same
											// reference is disposed after it is handed to the
											// histogram.
											if(m_bShowHistogram && (bNewLivedataImage || m_bForceRedraw))
											{
												oLiveObservedSequenzDataImage = oLastSequenzData.Image;
											}
											// Set even when no new record arrived, so an unchanged
											// record keeps the image and lists in place.
											bHandleLiveData = true;
										}
									}
								}
							}
							catch(Exception exc)
							{
								Trace.WriteLine("UpdateLiveData in getting new Live Data " + exc.Message);
							}
						}
						finally // for Monitor.Enter
						{
							Monitor.Exit(((ICollection)oLiveObservedSequenzDataList).SyncRoot);
						}
					} // if(oLiveObservedSequenzDataList != null)

					// Runs outside the SyncRoot lock, using only the copies taken above.
					if(bHandleLiveData)
					{
						try 
						{
							// Redraws when an image is held and it is either new or a redraw is
							// forced.
							if(m_oSequenzDataImage != null &&
								(bNewLivedataImage || m_bForceRedraw))
							{
								// Consumed here, so a forced redraw happens once per request.
								m_bForceRedraw = false;

								// now updating
								bNewLivedataImage = true;

								// Check wether image size has to be resized
								bool bResizeImage = false;
								// A refit happens when there is no image yet, the image size
								// changed, the control is larger than the panel in either
								// dimension, or smaller in both. Example: a 232x200 control in a
								// 728x208 panel is smaller in both, so it is refitted.
								if(m_oImageCtrl.Image == null)
									bResizeImage = true;
								else if( m_oImageCtrl.Image.Width != m_oSequenzDataImage.Width ||
									m_oImageCtrl.Image.Height != m_oSequenzDataImage.Height)
									bResizeImage = true;
								else if(m_oImageCtrl.Width > m_oPnlImage.Width || m_oImageCtrl.Height > m_oPnlImage.Height)
									bResizeImage = true;
								else if(m_oImageCtrl.Width < m_oPnlImage.Width && m_oImageCtrl.Height < m_oPnlImage.Height)
									bResizeImage = true;
								if(bResizeImage)
								{
									if(m_oImageCtrl.Left != 0)
										m_oImageCtrl.Left = 0;
									if(m_oImageCtrl.Top != 0)
										m_oImageCtrl.Top = 0;
					
									// Example: a 640x480 image has ratio 1.333 and a 728x208 panel
									// has 3.5. The image ratio is smaller, so the height becomes
									// 208 and the width (int)(208*1.333) = 277.
									double dBilderZuFenster = (double)m_oSequenzDataImage.Width / (double)m_oSequenzDataImage.Height;
									double dPnlImage = (double)m_oPnlImage.Width / (double)m_oPnlImage.Height;
									// A wider-than-panel image fills the width, a taller one fills
									// the height, and the other side keeps the image's ratio.
									if(dBilderZuFenster >= dPnlImage)
									{
										m_oImageCtrl.Width = m_oPnlImage.Width;
										m_oImageCtrl.Height = (int)(m_oImageCtrl.Width / dBilderZuFenster);
									}
									else
									{
										m_oImageCtrl.Height = m_oPnlImage.Height;
										m_oImageCtrl.Width = (int)(m_oImageCtrl.Height * dBilderZuFenster);
									}
								}

								// The old image is disposed only if it is a different object than
								// the one just assigned, so re-showing the same image does not
								// dispose it.
								Image oOldImage = m_oImageCtrl.Image;
								m_oImageCtrl.Image = m_oSequenzDataImage;

								bUpdateImageCtrl = true;
								// dispose old image
								if((object)m_oImageCtrl.Image != (object)oOldImage &&
									oOldImage != null)
								{
									oOldImage.Dispose();
									oOldImage = null;
								}

								// Called only while the histogram is shown; the image passed is
								// null when nothing new was taken above.
								if(m_bShowHistogram)
								{
									m_oHistogram_Ctrl.SetHistogramImage(oLiveObservedSequenzDataImage);
								}
								// Disposed once handed to the histogram, so the reference is not
								// reused on later passes.
								if(oLiveObservedSequenzDataImage != null)
								{
									oLiveObservedSequenzDataImage.Dispose();
									oLiveObservedSequenzDataImage = null;
								}

                            }
							// if no image detected
							if(m_oSequenzDataImage == null)
							{
								m_oImageCtrl.Image = null;
								bUpdateImageCtrl = true;
							}

							// Update values only when new live data has received
							if(	bNewLivedataImage &&
								DisplayStyle == 0)
							{
								// IListView per requests
								int iCntListItems = m_oLstVStatus.Items.Count;
								// Status and IO rows are refreshed only in style 0 and only for
								// new or force-redrawn data. Row 0 holds the counter and row 1 the
								// formatted time.
								string strS = "";

								// Update filename
								strS = m_lSequenzDataCounter.ToString();
								// A missing row is created with its label; an existing row's value
								// is written only when it differs, which avoids needless repaints.
								if(iCntListItems < 1)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageNumber));
									m_oLstVStatus.Items[0].SubItems.Add(strS);
									bLstVStatus_Update = true;
								}
								else
								{
									if(m_oLstVStatus.Items[0].SubItems[1].Text != strS)
									{
										m_oLstVStatus.Items[0].SubItems[1].Text = strS;
										bLstVStatus_Update = true;
									}
								}

								// Update date and time
								strS = FormatDateTime(m_oSequenzDataTime);
								// Example: with one existing row, row 0's value is compared and
								// row 1 is appended.
								if(iCntListItems < 2)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTime));
									m_oLstVStatus.Items[1].SubItems.Add(strS);
									bLstVStatus_Update = true;
								}
								else
								{
									if(m_oLstVStatus.Items[1].SubItems[1].Text != strS)
									{
										m_oLstVStatus.Items[1].SubItems[1].Text = strS;
										bLstVStatus_Update = true;
									}
								}

								/// IO-Liste einzeln updaten
								if(m_oSequenzDataIOList != null)
								{
									// The IO rows follow the cloned list by index: counts that
									// differ clear the view first, then each entry either adds a
									// row or updates the row at its index.
									int iCnt_IoList = m_oSequenzDataIOList.Count;
									int iCntList = m_oLstVIOList.Items.Count;

									// Wenn nicht die selbe Anzahl an Elementen dann neu beginnen
									if(iCnt_IoList != iCntList)
									{
										// Liste löschen
										m_oLstVIOList.Items.Clear();
										// Resetting the count makes every entry below take the add
										// path.
										iCntList = 0;
										bLstVIOList_Update = true;
									}

									// Entries that do not implement ISequenzData_IOData are
									// skipped.
									for(int i=0; i<iCnt_IoList; i++)
									{
										ISequenzData_IOData_Interface oData = m_oSequenzDataIOList[i] as ISequenzData_IOData_Interface;
										if(oData != null)
										{
											// Update Namen
											string strName = ((IDevice_Parameter_ID_Interface)oData).Name;

											// signed
											string strSigned = ((IDevice_Parameter_Interface)oData).Value.ToString();

											// ItemList array erweitern
											if(iCntList <= i)
											{
												// A value whose text is "0" gets state image 0 and
												// any other value gets state image 2, both from
												// m_oImgLstVariables.
												m_oLstVIOList.Items.Add(new ListViewItem(strName));

												// Wert Zustand Symbol
												if(strSigned == "0")
													m_oLstVIOList.Items[i].StateImageIndex = 0; // false
												else
													m_oLstVIOList.Items[i].StateImageIndex = 2; // true

												m_oLstVIOList.Items[i].SubItems.Add(strSigned);
												bLstVIOList_Update = true;
											}

											// Update
											else
											{
												// Wert Zustand Symbol
												if(strSigned == "0")
													m_oLstVIOList.Items[i].StateImageIndex = 0; // false
												else
													m_oLstVIOList.Items[i].StateImageIndex = 2; // true

												// Namen ändern
												if(m_oLstVIOList.Items[i].SubItems[0].Text != strName)
												{
													// Name and value are written only when they changed,
													// and each change marks the view for an update.
													m_oLstVIOList.Items[i].SubItems[0].Text = strName;
													bLstVIOList_Update = true;
												}

												// Signed
												if(m_oLstVIOList.Items[i].SubItems[1].Text != strSigned)
												{
													// signed
													m_oLstVIOList.Items[i].SubItems[1].Text = strSigned;
													bLstVIOList_Update = true;
												}
											}
										}
									}
								}
								else
								{
									// empty list
									if(m_oLstVIOList.Items.Count > 0)
									{
										// A record without an IO list empties the view once; later
										// passes find it empty and skip.
										m_oLstVIOList.Items.Clear();
										bLstVIOList_Update = true;
									}
								}
							}
						}
						catch(Exception exc)
						{
							// Errors are traced so the layout is still resumed and the lists are
							// still updated below.
							Trace.WriteLine("UpdateLiveData in ValidData = true" + exc.Message);
						}
					}
					else
					{
						// With no valid record, the shown image is removed and disposed and both
						// lists are emptied.
						try 
						{
							// Update image (delete -> reload)
							if(m_oImageCtrl.Image != null)
							{
								// The control's reference is detached before Dispose so the
								// PictureBox never paints a disposed image.
								Image oOldImage = m_oImageCtrl.Image;
								m_oImageCtrl.Image = null;
								bUpdateImageCtrl = true;
					
								// dispose old image
								oOldImage.Dispose();
								oOldImage = null;
							}
							if(oLiveObservedSequenzDataImage != null)
							{
								oLiveObservedSequenzDataImage.Dispose();
								oLiveObservedSequenzDataImage = null;
							}

							// Update values
							m_oLstVStatus.Items.Clear();
							// Both views are marked so that the Update calls below repaint them
							// empty.
							bLstVStatus_Update = true;
							m_oLstVIOList.Items.Clear();
							bLstVIOList_Update = true;
						}
						catch(Exception exc)
						{
							Trace.WriteLine("UpdateLiveData in ValidData = false" + exc.Message);
						}
					}
					// resume all controls
					this.ResumeLayout();

					// Update image
					if(m_oImageCtrl != null)
						if(bUpdateImageCtrl)
							m_oImageCtrl.Update();

					// Update panel
					if(DisplayStyle == 0)
					{
						// The list views are repainted only in style 0, where the data panel is
						// visible.
						if(m_oLstVStatus != null)
							if(bLstVStatus_Update)
								m_oLstVStatus.Update();
						if(m_oLstVIOList != null)
							if(bLstVIOList_Update)
								m_oLstVIOList.Update();
					}
				}
				catch(Exception exc) 
				{
					Trace.WriteLine("UpdateLiveData Exception after ResumeLayout(true)" + exc.Message);
				}
			}
			finally
			{
				// Runs on every exit, including the early returns, so the waiting caller never
				// waits longer than needed.
				m_oUpdatingLiveData.Set();
			}

		}

		/// <summary>
		/// OnSelectedIndexChanged
		/// </summary>
		public event EventHandler SelectedIndexChanged;
		/// <summary>
		/// Passes the tab page's event on unchanged to this control's subscribers.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if(SelectedIndexChanged != null)
				SelectedIndexChanged(sender, e);
		}

		/// <summary>
		/// OnTabPageSelected
		/// </summary>
		public event EventHandler TabPageSelected;
		/// <summary>
		/// Both flags are set before the redraw so a newly selected page shows the latest record
		/// even when its counter has not changed.
		/// </summary>
		private void OnTabPageSelected(object sender, EventArgs e)
		{
			// Update all
			m_bForceGetImage = true;
			m_bForceRedraw = true;
			DisplayUpdateControls();

			// wenn dieses Control zur Zeit angezeigt wird	
			if(Visible)
			{
				// Aktualisieren
				UpdateLiveData();

				// register at view
				try 
				{
					// Registration errors are traced, not thrown, so the tab event continues. The
					// same registration is also made from Load and DeviceLiveCtrl_VisibleChanged.
					if(this.Device != null)
						this.Device.LiveModeAutomatic_AddViewer(this);
				}
				catch 
				{
					Trace.WriteLine("LiveModeAutomatic_AddViewer trew an exception");
				}

			}
			if(TabPageSelected != null)
				TabPageSelected(sender, e);
		}

		/// <summary>
		/// OnTabPageDeSelected
		/// </summary>
		public event EventHandler TabPageDeSelected;
		/// <summary>
		/// Forwards the event first, then stops this control being a live viewer.
		/// </summary>
		private void OnTabPageDeSelected(object sender, EventArgs e)
		{
			if(TabPageDeSelected != null)
				TabPageDeSelected(sender, e);

			// deregister at view
			try 
			{
				if(this.Device != null)
					this.Device.LiveModeAutomatic_RemoveViewer(this);
			}
			catch 
			{
				Trace.WriteLine("LiveModeAutomatic_RemoveViewer trew an exception");
			}
		}

		/// <summary>
		/// DeviceLiveCtrl_VisibleChanged
		/// </summary>
		private void DeviceLiveCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// if visible then register at live mode
			if(this.Visible)
			{
				// Refreshes before registering as a viewer; hiding removes the registration again.
				UpdateLiveData();

				// register at view
				try 
				{
					if(this.Device != null)
						this.Device.LiveModeAutomatic_AddViewer(this);
				}
				catch 
				{
					Trace.WriteLine("LiveModeAutomatic_AddViewer trew an exception");
				}
			}
			else
			{
				// deregister at view
				try 
				{
					if(this.Device != null)
						this.Device.LiveModeAutomatic_RemoveViewer(this);
				}
				catch 
				{
					Trace.WriteLine("LiveModeAutomatic_RemoveViewer trew an exception");
				}
			}
		}

		/// <summary>
		/// DeviceLiveCtrl_Load
		/// </summary>
		private void DeviceLiveCtrl_Load(object sender, System.EventArgs e)
		{
			// Suche Parent auf welches die Events gehen
			Control oParent = Parent; 
			// Finds the nearest tab-page parent; Dispose repeats this search to remove the same
			// handlers.
			bool bParentFound = false;
			while(!(oParent == null || bParentFound))
			{
				if(oParent is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl)
					bParentFound = true;
				else
					oParent = oParent.Parent;
			}

			// Wenn TabPage gefunden dann registriere
			if(bParentFound)
			{
				// With no such parent, tab selection events never reach this control.
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl oTabPage = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl)oParent;

				// Registriere an Event
				oTabPage.SelectedIndexChanged			+= new EventHandler(OnSelectedIndexChanged);
				oTabPage.TabPageSelected				+= new EventHandler(OnTabPageSelected);
				oTabPage.TabPageDeSelected				+= new EventHandler(OnTabPageDeSelected);
			}

			// Set image process default
			m_iImageProcess = (int)m_oDevice.Device_Live_SequenzDataList.DisplayImage_Process;
			// The device's display choice becomes the box selection; its handler writes the same
			// value back.
			m_oCmBImageProcess.SelectedIndex = (int)m_iImageProcess;

			// Set setting for histogram display
			m_oHistogram_Ctrl.DisplayType_VerticalScale = Histogram_Ctrl.eDisplayType_VerticalScale.Rel_Log;
			// Index 4 is the logarithmic item; the handler casts the index to the enum, so these
			// two lines agree only while Rel_Log has the value 4.
			m_oCmbBHistogramScale.SelectedIndex = 4;

			// register at view
			if(this.Device != null)
				this.Device.LiveModeAutomatic_AddViewer(this);

			// First refresh once the control and its handle exist.
			UpdateLiveData();
		}

		/// <summary>
		/// 0 is the working layout and 1 the view-only layout, as used in
		/// DisplayUpdateControls_Worker.
		/// </summary>
		protected int m_iDisplay_Style = 0;
		public int DisplayStyle
		{
			get{return m_iDisplay_Style;}
			set
			{
				// Setting the style reapplies visibility and forces the image to be refitted to
				// the new panel size.
				m_iDisplay_Style = value;
				m_bForceRedraw = true;
				DisplayUpdateControls();
			}
		}
		/// <summary>
		/// Gives the host a width-to-height ratio. In style 0 it is the image panel's width over
		/// the toolbar, image and data heights. Other styles use the image width over image plus
		/// title height. Example: a 640x480 image with a 16-pixel title gives 640/496, about 1.29.
		/// Off the UI thread, when the lock is busy, with no image or on error it returns 4/3.
		/// </summary>
		public double DisplayPreferredAspectRatio
		{
			get
			{
				double dTotal;
				try
				{
					if(!this.InvokeRequired)
					{
						switch(DisplayStyle)
						{
							case 0:
								if(m_oPnlImage != null)
								{
									dTotal = m_oPnlVideoTitel_Toolbar.Height + m_oPnlImage.Height + m_oPnlData.Height;
									// Guards against dividing by zero when the panels have no
									// height.
									if(dTotal == 0)
										dTotal = 1;
									return m_oPnlImage.Width / dTotal;
								}
								break;
							default:
								// Only tries the lock, so a busy worker makes this return the 4:3
								// default instead of blocking.
								if(Monitor.TryEnter(m_oSequenzDataImageLock))
								{
									try 
									{
										if(m_oSequenzDataImage != null)
										{
											dTotal = m_oSequenzDataImage.Height + m_oPnlVideoTitel.Height;
											if(dTotal == 0)
												dTotal = 1;
											return m_oSequenzDataImage.Width / dTotal;
										}
									}
									catch(Exception exc) 
									{
										Trace.WriteLine("DisplayPreferredAspectRatio exception: " + exc.Message);
									}
									finally
									{
										Monitor.Exit(m_oSequenzDataImageLock);
									}
								}
								break;
						}
					}
				}
				catch(Exception e) 
				{
					Trace.WriteLine("DisplayPreferredAspectRatio exception: " + e.Message);
				}
				// Default ratio for every case that returned nothing above.
				return 4.0 / 3.0;
			}
		}

		public bool IsUsed()
		{
			return true;
		}

		/// <summary>
		/// Every index, 0 included, returns null.
		/// </summary>
		public object InterfaceFunction(Int32 iFunctionIndex, object oFunctionData)
		{
			switch(iFunctionIndex)
			{
				case 0:
				default:
					return null;
			}
		}

		public event System.EventHandler Device_LiveCtrl_EventHandler;
		public virtual void Device_LiveCtrl_EventHandler_Raise(object sender, System.EventArgs e)
		{
			if(Device_LiveCtrl_EventHandler != null)
				Device_LiveCtrl_EventHandler(sender, e);
		}

		public void OnDisplayRecordData(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DisplayDataEventArgs e)
		{
			// do nothing here
		}

		/// <summary>
		/// Splitter moves change the image panel size, so the image is refitted.
		/// </summary>
		private void m_oSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		/// <summary>
		/// Resizing also forces a refit of the image to the new panel size.
		/// </summary>
		private void Device_LiveCtrl_SizeChanged(object sender, System.EventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		/// <summary>
		/// Appends a dot and the six-digit fraction of the second to the culture's default text; 45
		/// ms gives ".045000".
		/// </summary>
		protected string FormatDateTime(DateTime oTime)
		{
			return oTime.ToString() + "." +
				oTime.ToString("ffffff");
		}

		/// <summary>
		/// Set by the check box and cleared by display style 1; the worker reads it to decide
		/// whether to feed the histogram.
		/// </summary>
		private bool m_bShowHistogram = false;
		private void m_oChBDisplayHistogram_CheckedChanged(object sender, System.EventArgs e)
		{
			// The flag change only takes effect through the forced redraw that follows.
			m_bShowHistogram = m_oChBDisplayHistogram.Checked;
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		private void m_oSplitterHistogram_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		private void m_oCmbBHistogramScale_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is cast straight to the enum, so the item order in Translate must match
			// its values.
			m_oHistogram_Ctrl.DisplayType_VerticalScale = (Histogram_Ctrl.eDisplayType_VerticalScale)m_oCmbBHistogramScale.SelectedIndex; 
		}

		private int m_iImageProcess = 0;
		private void m_oCmBImageProcess_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The index is cast to eImageProcess, which relies on the item order built in
			// Translate.
			m_iImageProcess = m_oCmBImageProcess.SelectedIndex;
			if(m_oDevice != null)
				m_oDevice.Device_Live_SequenzDataList.DisplayImage_Process =
				(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.eImageProcess)m_iImageProcess;
		}

		/// <summary>
		/// A style change from the list forces a re-read of the last record and a redraw.
		/// </summary>
		protected virtual void OnDisplayStyleChanged(object sender, System.EventArgs e)
		{
			m_bForceGetImage = true;
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		/// <summary>
		/// Saves the newest record's image as JPEG. SyncRoot is held with a blocking lock for the
		/// whole dialog, so worker passes in the meantime give up after 25 ms.
		/// </summary>
		private void m_oMnuItem_SaveImage_Click(object sender, System.EventArgs e)
		{
			try 
			{
				if(m_oDevice == null)
					return;

				// get image of online device or history device
				ISequenzDataList_Interface oLiveObservedSequenzDataList = m_oDevice.Live_SequenzDataList;

				// check observed sequnzdatalist
				if(oLiveObservedSequenzDataList != null)
				{

					// use list
					lock(((ICollection)oLiveObservedSequenzDataList).SyncRoot)
					{
						// Check wether minimum one SequenzData is in list
						if(oLiveObservedSequenzDataList.Count - 1 >= 0)
						{
							// Check wether this is Device_SequenzData
							Device_SequenzData oDevice_SequenzData = oLiveObservedSequenzDataList[oLiveObservedSequenzDataList.Count - 1] as Device_SequenzData;
							if(oDevice_SequenzData != null)
							{
								// is this not disposed arleady?
								if(!oDevice_SequenzData.IsDisposed())
								{
									// Check wether image is in SequenzData
									Bitmap sbFiletobeSave = oDevice_SequenzData.Image;
									// Nothing happens when the record holds no image.
									if(sbFiletobeSave != null)
									{
										// create filename
										string strFilename = m_oDevice.DeviceName + " " + 
											oDevice_SequenzData.Time + 
											" #" + oDevice_SequenzData.Counter + ".jpg";

										// remove all invalid chars
										for(int i=0; i<Path.GetInvalidPathChars().Length; i++)
											strFilename = strFilename.Replace(Path.GetInvalidPathChars()[i], '_');
										// Invalid path and file-name characters become
										// underscores, so a time such as 12:30:00 in the name
										// becomes 12_30_00.
										for(int i=0; i<Path.GetInvalidFileNameChars().Length; i++)
											strFilename = strFilename.Replace(Path.GetInvalidFileNameChars()[i], '_');
										// Colon, both slashes, asterisk and question mark are
										// replaced again explicitly.
										strFilename = strFilename.Replace(':', '_');
										strFilename = strFilename.Replace('\\', '_');
										strFilename = strFilename.Replace('/', '_');
										strFilename = strFilename.Replace('*', '_');
										strFilename = strFilename.Replace('?', '_');

										// show save as box
										SaveFileDialog oSaveFileDialog = new SaveFileDialog();
										// The filter text comes from the translation, with a JPEG
										// fallback.
										oSaveFileDialog.DefaultExt = "jpg";
										oSaveFileDialog.AddExtension = true;
										oSaveFileDialog.Filter = ((ITranslation_Provider)Device).Translate("FileFilter.JPEG", "Bild (*.jpg)|*.jpg");
										oSaveFileDialog.FilterIndex = 0;
										oSaveFileDialog.FileName = strFilename;
										// Cancelling the dialog returns without saving.
										if(oSaveFileDialog.ShowDialog() != DialogResult.OK)
											return;

										// save to disk
										sbFiletobeSave.Save(oSaveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
									}
								}
							}
						}
					}
				} // if(oLiveObservedSequenzDataList != null)
			}
			catch(Exception exc) 
			{
				// Save errors, including those from the dialog or the disk, are only traced.
				Trace.WriteLine("m_oMnuItem_SaveImage_Click: " + exc.Message);
			}
		}

		private void m_oLblVideoTitle_Toolbar_Click(object sender, System.EventArgs e)
		{
		
		}

		private void m_oLblDeviceTitle_Toolbar_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
