/*
 * Shows a device's newest live frame, an optional histogram, a status list (image number and time)
 * and a list of I/O variables, and keeps them current while the control is visible. The device's
 * LiveDataReceived event runs UpdateLiveData, which lets one caller in at a time, queues
 * UpdateLiveData_Worker on the UI thread and waits up to 500 ms on an AutoResetEvent that the
 * worker sets when it finishes. The worker reads the last entry of the device's live list under
 * that list's SyncRoot and caches its counter, time, an IO list clone and its image. It then
 * scales the picture box to the image's aspect ratio and fills the lists. Layout changes (display
 * style, splitters, size, histogram checkbox, language) set m_bForceRedraw and go through
 * DisplayUpdateControls, then UpdateData, then UpdateLiveData. Visibility, tab selection and
 * Dispose register and unregister the control as a viewer of the device.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Timers;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100.Data;
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	public class Device_LiveCtrl : System.Windows.Forms.UserControl, IDevice_LiveCtrl, IDevice_BasicCtrl, ITabPage_BasicCtrl
	{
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
		/// <summary>
		/// Translated label for the status list's first row; Translate sets it before the worker
		/// adds that row.
		/// </summary>
		protected string m_strImageNumber;
		protected string m_strImageTime;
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
		/// Set in the constructor and nulled in Dispose; once null, the worker returns without
		/// touching the display.
		/// </summary>
		private Device_Device m_oDevice;
		/// <summary>
		/// Set first thing in Dispose; Translate and DisplayUpdateControls_Worker return at once
		/// when it is true.
		/// </summary>
		private bool m_bIsDisposed;
		/// <summary>
		/// When true, the worker re-reads the newest entry even if its counter equals
		/// m_lSequenzDataCounter; starts true so the first pass loads data, and the worker clears
		/// it on read.
		/// </summary>
		private bool m_bForceGetImage;
		/// <summary>
		/// Makes the worker resize and reassign the image (and refill the histogram) without new
		/// data; the worker clears it after redrawing.
		/// </summary>
		private bool m_bForceRedraw;
		/// <summary>
		/// Counter of the entry last copied; a differing counter on the newest entry marks new
		/// data.
		/// </summary>
		protected long m_lSequenzDataCounter;
		protected DateTime m_oSequenzDataTime;
		/// <summary>
		/// Private clone of the entry's IO list, so the list view is filled after the list's lock
		/// is released.
		/// </summary>
		protected ISequenzData_IOList m_oSequenzDataIOList;
		/// <summary>
		/// Image currently shown; DisplayPreferredAspectRatio reads it under
		/// m_oSequenzDataImageLock.
		/// </summary>
		protected Image m_oSequenzDataImage;
		protected object m_oSequenzDataImageLock;
		/// <summary>
		/// Held by UpdateLiveData for a whole pass; callers that fail TryEnter sleep 30 ms and drop
		/// their update.
		/// </summary>
		protected object m_oUpdateLiveData_Locked;
		/// <summary>
		/// Set in the worker's finally block; UpdateLiveData waits up to 500 ms on it so the
		/// calling thread does not go on before the queued UI pass ends.
		/// </summary>
		protected AutoResetEvent m_oUpdatingLiveData;
		/// <summary>
		/// 0 shows toolbar, image, histogram option and lists; 1 shows only the title and the
		/// image; any other value leaves visibility as it is.
		/// </summary>
		protected int m_iDisplay_Style;
		private bool m_bShowHistogram;
		/// <summary>
		/// Index into the image-process combo; the index is cast to eImageProcess for the live
		/// list.
		/// </summary>
		private int m_iImageProcess;

		public IDevice Device
		{
			get
			{
				return m_oDevice;
			}
		}
		/// <summary>
		/// Throws ArgumentNullException for a null device, so m_oDevice is never null until
		/// Dispose.
		/// </summary>
		public Device_LiveCtrl(Device_Device oDevice)
		{
			if(oDevice == null)
				throw new System.ArgumentNullException("Device oDevice", "Device_LiveCtrl(): Contructor was called with null reference");
			// Assigned before InitializeComponent and Translate, which both use the device.
			m_oDevice = oDevice;
			m_oSequenzDataImageLock = new object();
			m_oUpdateLiveData_Locked = new object();
			// Starts unsignalled, so the first UpdateLiveData from another thread waits for its
			// worker pass.
			m_oUpdatingLiveData = new AutoResetEvent(false);
			// Ensures the first worker pass copies the newest entry even if its counter matches
			// the default 0.
			m_bForceGetImage = true;

			InitializeComponent();

			if(m_oDevice.Translation_Host != null)
				m_oDevice.Translation_Host.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);
			Translate();

			m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;

			// Removed again in Dispose(bool).
			m_oDevice.LiveDataReceived += new System.EventHandler(this.OnLive_SequenzDataList_Changed);
			// The display-style handler is attached only if the live list exists now; Dispose
			// removes it under the same check.
			if(m_oDevice.Live_SequenzDataList != null)
				m_oDevice.Live_SequenzDataList.DisplayStyleChanged += new System.EventHandler(this.OnDisplayStyleChanged);
		}

		/// <summary>
		/// The finalizer calls Dispose(false), which leaves managed objects and controls alone.
		/// </summary>
		~Device_LiveCtrl()
		{
			Dispose(false);
		}
		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			// Set before any unhooking, so Translate and DisplayUpdateControls_Worker stop
			// updating controls from here on.
			m_bIsDisposed = true;

			if(!disposing)
			{
				base.Dispose(disposing);
				return;
			}

			// Finds the nearest ancestor that implements ITabPage_BasicCtrl, the same search
			// DeviceLiveCtrl_Load uses, so the handlers added there are removed from that page.
			Control oParent = this.Parent;
			bool found = false;
			while(oParent != null && !found)
			{
				if(oParent is ITabPage_BasicCtrl)
					found = true;
				else
					oParent = oParent.Parent;
			}
			if(found == true)
			{
				ITabPage_BasicCtrl oPage = (ITabPage_BasicCtrl)oParent;
				oPage.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
				oPage.TabPageSelected -= new System.EventHandler(this.OnTabPageSelected);
				oPage.TabPageDeSelected -= new System.EventHandler(this.OnTabPageDeSelected);
			}

			if(m_oDevice != null)
			{
				// Unregisters this control as a live viewer before its device reference is
				// dropped.
				m_oDevice.LiveModeAutomatic_RemoveViewer(this);				

				if(m_oDevice.Translation_Host != null)
					m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);
				
				m_oDevice.LiveDataReceived -= new System.EventHandler(this.OnLive_SequenzDataList_Changed);

				if(m_oDevice.Live_SequenzDataList != null)
					m_oDevice.Live_SequenzDataList.DisplayStyleChanged -= new System.EventHandler(this.OnDisplayStyleChanged);

				// Dropping the device makes later worker passes return early; they still set
				// m_oUpdatingLiveData in their finally block.
				m_oDevice = null;
			}
			if(disposing && components != null)
			{
				components.Dispose();
			}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_LiveCtrl));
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

		#region IDevice_LiveCtrl Members
		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}
		
		/// <summary>
		/// Lets UpdateData pass its bool argument through Control.Invoke.
		/// </summary>
		protected delegate void UpdateDataInvoker(bool saveandvalidate);

		/// <summary>
		/// Rebuilds every translatable text and the combo items, then clears the status and I/O
		/// lists. The worker only adds rows when they are missing, so it re-creates them with the
		/// new labels.
		/// </summary>
		protected void Translate()
		{
			if(m_bIsDisposed == true)
				return;

			if(Device != null)
			{
				m_oColHValue.Text = Device.Translate("CommonTitle.Value", "Wert");
				m_oColStatusValue.Text = Device.Translate("CommonTitle.Value", "Wert");
				m_oLblVideoDisplay.Text = Device.Translate("CommonTitle.Display", "Anzeige:");

				// Items are added in a fixed order; an item's position is the value cast to and
				// from eImageProcess, so the order must not change.
				m_oCmBImageProcess.Items.Clear();
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipNone", "Original"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate90FlipNone", "Drehen 90° "));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate180FlipNone", "Drehen 180°"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate270FlipNone", "Drehen 270°"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipY", "Spiegeln Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipX", "Spiegeln X"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.RotateNoneFlipXY", "Spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate90FlipX", "Drehen 90° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate180FlipX", "Drehen 180° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate270FlipX", "Drehen 270° & spiegeln X"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate90FlipY", "Drehen 90° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate180FlipY", "Drehen 180° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate270FlipY", "Drehen 270° & spiegeln Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate90FlipXY", "Drehen 90° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate180FlipXY", "Drehen 180° & spiegeln X&Y"));
				m_oCmBImageProcess.Items.Add(Device.Translate("CommonTitle.ImageProcess.Rotate270FlipXY", "Drehen 270° & spiegeln X&Y"));
				// Reselects the entry that the live list's DisplayImage_Process stores, cast to an
				// index.
				if(Device.Live_SequenzDataList != null) m_oCmBImageProcess.SelectedIndex = (int)Device.Live_SequenzDataList.DisplayImage_Process;	// the list's choice, which the image shows

				m_oChBDisplayHistogram.Text = Device.Translate("Device_LiveCtrl.m_oChBDisplayHistogram", "Histogramm");

				// Clearing the items loses the selection, so the previous index is saved and set
				// again afterwards; before any choice it stays -1.
				int iHistogramScale = m_oCmbBHistogramScale.SelectedIndex;	// the choice shown before the items are refilled
				m_oCmbBHistogramScale.Items.Clear();
				m_oCmbBHistogramScale.Items.Add(Device.Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item0", "Linear bis 100%"));
				m_oCmbBHistogramScale.Items.Add(Device.Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item1", "Linear bis 50%"));
				m_oCmbBHistogramScale.Items.Add(Device.Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item2", "Linear bis 10%"));
				m_oCmbBHistogramScale.Items.Add(Device.Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item3", "Linear dynamisch"));
				m_oCmbBHistogramScale.Items.Add(Device.Translate("Device_LiveCtrl.m_oCmbBHistogramScale.Item4", "Logarithmisch bis 100%"));
				m_oCmbBHistogramScale.SelectedIndex = iHistogramScale;

				m_oLstVStatus.Items.Clear();
				m_strImageNumber = Device.Translate("CommonTitle.ImageNumber", "Bildnummer");
				m_strImageTime = Device.Translate("CommonTitle.ImageTime", "Bildzeit");
				m_oLstVIOList.Items.Clear();

				m_oMnuItem_SaveImage.Text = Device.Translate("CommonTitle.SaveImage", "Bild speichern");

				// Forces the next worker pass to redraw even if no new frame arrived.
				m_bForceRedraw = true;

				DisplayUpdateControls();
			}
		}

		public void LoadPreferences(string strFamilyPath)
		{
		}

		public void SavePreferences(string strFamilyPath)
		{	
		}

		/// <summary>
		/// Runs the worker on the UI thread with Invoke, so callers on other threads block until it
		/// is done.
		/// </summary>
		public void DisplayUpdateControls()
		{
			if(this.InvokeRequired == true)
				this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else
				DisplayUpdateControls_Worker();
		}

		/// <summary>
		/// Applies the display style's visibility, picks the online or offline titles, refreshes
		/// the data and then raises DisplayUpdate. Layout is suspended around all of it.
		/// </summary>
		protected void DisplayUpdateControls_Worker()
		{
			if(m_bIsDisposed == true)
				return;

			this.SuspendLayout();

			switch(m_iDisplay_Style)
			{
				case 0: //Standard
					m_oPnlVideoTitel.Hide();
					m_oPnlVideoTitel_Toolbar.Show();

					m_oLblVideoDisplay.Show();
					m_oCmBImageProcess.Show();
					if(m_bShowHistogram == true)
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
				case 1: //nur Bild
					m_oPnlVideoTitel_Toolbar.Hide();
					m_oPnlVideoTitel.Show();

					m_oLblVideoDisplay.Hide();
					m_oCmBImageProcess.Hide();
					// Image-only mode clears the histogram flag, so the worker stops fetching
					// histogram bitmaps; the checkbox keeps its state.
					m_bShowHistogram = false;
					m_oPnlHistogram.Hide();
					m_oSplitterHistogram.Hide();

					m_oPnlImage.Show();
					m_oPnlData.Hide();
					m_oSplitter.Hide();
					break;
				default:
					break;
			}

			// Online and offline states use different translation keys for the video title and
			// both list headers.
			if(m_oDevice.DeviceOnline == true)
			{
				m_oLblVideoTitle.Text = Device.Translate("Device_LiveCtrl.m_oLblVideoTitle_Online", "Video (live):");
				m_oLblVideoTitle_Toolbar.Text = Device.Translate("Device_LiveCtrl.m_oLblVideoTitle_Online", "Video (live):");
				m_oColStatusName.Text = Device.Translate("Device_LiveCtrl.m_oColStatusName_Online", "Status (live):");
				m_oColHTitle.Text = Device.Translate("Device_LiveCtrl.m_oColHTitle_Online", "Variablen (live):");
			}
			else
			{
				m_oLblVideoTitle.Text = Device.Translate("Device_LiveCtrl.m_oLblVideoTitle_Offline", "Video (Gerät getrennt):");
				m_oLblVideoTitle_Toolbar.Text = Device.Translate("Device_LiveCtrl.m_oLblVideoTitle_Offline", "Video (Gerät getrennt):");
				m_oColStatusName.Text = Device.Translate("Device_LiveCtrl.m_oColStatusName_Offline", "Status (Gerät getrennt):");
				m_oColHTitle.Text = Device.Translate("Device_LiveCtrl.m_oColHTitle_Offline", "Variablen (Gerät getrennt):");
			}

			// Refreshes the device name and pulls live data with a forced redraw before layout
			// resumes.
			UpdateData(false);

			this.ResumeLayout(true);

			if(DisplayUpdate != null)
				DisplayUpdate(this, null);
		}

		public event System.EventHandler DisplayUpdate;

		/// <summary>
		/// Marshals to the UI thread synchronously through the UpdateDataInvoker delegate.
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			if(this.InvokeRequired == true)
				this.Invoke(new UpdateDataInvoker(UpdateData_Worker), new object[]{saveandvalidate});
			else
				UpdateData_Worker(saveandvalidate);
		}
		
		/// <summary>
		/// A true argument does nothing but Update(); false refreshes the titles and the live data.
		/// </summary>
		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if(saveandvalidate == true)
			{
			}
			else
			{
				if(m_oDevice != null)
				{
					m_oLblDeviceTitle.Text = m_oDevice.DeviceName;
					m_oLblDeviceTitle_Toolbar.Text = m_oDevice.DeviceName;
				}
				m_bForceRedraw = true;
				UpdateLiveData();
			}
			this.Update();
		}

		public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
		{
			UpdateLiveData();
		}

		public void OnLive_SequenzDataList_Changed(object sender, EventArgs e)
		{
			UpdateLiveData();
		}

		/// <summary>
		/// Drops the update after a 30 ms sleep if the control is hidden or another pass holds
		/// m_oUpdateLiveData_Locked. From another thread it queues the worker with BeginInvoke only
		/// once a handle exists; on the UI thread it runs the worker directly, which sets the event
		/// before the wait. With no handle nothing is queued, and the wait lasts the full 500 ms
		/// unless the event is still set from an earlier pass. The lock is held through the wait.
		/// </summary>
		protected void UpdateLiveData()
		{			
			if(Visible == false)
				Thread.Sleep(30);
			else if(Monitor.TryEnter( m_oUpdateLiveData_Locked) == false)
				Thread.Sleep(30);
			else //order 94455
			{
				try
				{
					try
					{
						if(this.InvokeRequired == true)
						{
							if(IsHandleCreated == true)
								BeginInvoke(new MethodInvoker(UpdateLiveData_Worker));
						}
						else
							UpdateLiveData_Worker();
						//Order 94455						
						m_oUpdatingLiveData.WaitOne(500, false);
						//End Order 94455
					}
					catch(Exception exc)
					{
						// Leaves the event signalled after a failure, so the next caller's wait
						// returns at once.
						Trace.WriteLine("UpdateLiveData " + exc.Message);
						//Order 94455
						m_oUpdatingLiveData.Set();
						//End Order 94455
					}
				}
				finally
				{
					Monitor.Exit(m_oUpdateLiveData_Locked);
				}
			}			
		}

		/// <summary>
		/// Runs on the UI thread. It copies the newest list entry under SyncRoot, then updates the
		/// image, histogram and lists outside that lock. Every exit, including early returns, sets
		/// m_oUpdatingLiveData in the finally block.
		/// </summary>
		protected void UpdateLiveData_Worker()
		{
			try
			{
				if(m_oDevice == null) //order 94455
				{
					Thread.Sleep(30);
					return;
				}

				bool bImageChanged = false;
				bool bStatusListChanged = false;
				bool bIOListChanged = false;
				
				this.SuspendLayout();

				ISequenzDataList oSequencList = m_oDevice.Live_SequenzDataList;

				Bitmap oBitmapForHistogram = null;

				bool bNewData = false;
				bool bValidData = false;

				if(oSequencList != null)
				{
					// Does not block the UI thread while the producer holds the list; it restores
					// layout, sleeps 25 ms and skips this pass.
					if(Monitor.TryEnter(oSequencList.SyncRoot) == false)
					{
						this.ResumeLayout();

						Thread.Sleep(25);

						return;
					}


					try
					{
						// The newest entry is the last one; with an empty list bValidData stays
						// false, so the image and both lists are cleared below.
						int i = oSequencList.Count - 1;
						if(i >= 0)
						{
							Device_SequenzData oSequenz =
								oSequencList[i] as Device_SequenzData;
							if((oSequenz != null) && (oSequenz.IsDisposed() == false))
							{
								// For example, if the shown counter is 41 and the newest entry has
								// 42, the entry is copied; if both are 42 and nothing is forced,
								// only the redraw and histogram paths can run.
								if((oSequenz.Counter != m_lSequenzDataCounter) || (m_bForceGetImage == true))
								{
									m_bForceGetImage = false;

									bNewData = true;										

									m_lSequenzDataCounter = oSequenz.Counter;
									m_oSequenzDataTime = oSequenz.Time;									

									if(oSequenz.IOList != null)
										m_oSequenzDataIOList = (Device_SequenzData_IOList)oSequenz.IOList.Clone();
									else
										m_oSequenzDataIOList = null;

									lock(m_oSequenzDataImageLock)
									{
										try
										{
											m_oSequenzDataImage = oSequenz.Image; 
										}
										catch(Exception exc)
										{
											Trace.WriteLine("UpdateLiveData in getting new Live Data image " + exc.Message);
										}
									}
								}

								// The histogram gets its own bitmap from the entry, only when it
								// is shown and there is new data or a forced redraw; it is
								// disposed after use.
								if(m_bShowHistogram == true)
									if(bNewData == true || m_bForceRedraw == true)
										oBitmapForHistogram = oSequenz.Image;

								bValidData = true;
							}
						}
					}
					catch(Exception exc)
					{
						Trace.WriteLine("UpdateLiveData in getting new Live Data " + exc.Message);
					}
					finally
					{
						Monitor.Exit(oSequencList.SyncRoot);
					}
				}

				if(bValidData == true)
				{
					try
					{
						if(m_oSequenzDataImage != null)
							if(bNewData == true || m_bForceRedraw == true)
							{
								// Marking the redraw as new data also makes the status and I/O
								// lists refresh below.
								m_bForceRedraw = false;
								bNewData = true;

								// Resizes when there is no image yet, the frame size changed, the
								// box is larger than the panel in either dimension, or smaller in
								// both.
								bool bResize = false;
								if(m_oImageCtrl.Image == null)
									bResize = true;
								else if(m_oImageCtrl.Image.Width != m_oSequenzDataImage.Width || m_oImageCtrl.Image.Height != m_oSequenzDataImage.Height)
									bResize = true;
								else if(m_oImageCtrl.Width > m_oPnlImage.Width || m_oImageCtrl.Height > m_oPnlImage.Height)
									bResize = true;
								else if(m_oImageCtrl.Width < m_oPnlImage.Width && m_oImageCtrl.Height < m_oPnlImage.Height)
									bResize = true;

								if(bResize == true)
								{
									if(m_oImageCtrl.Left != 0)
										m_oImageCtrl.Left = 0;
									if(m_oImageCtrl.Top != 0)
										m_oImageCtrl.Top = 0;
										
									// Fits the image into the panel at its own ratio. A 1280x256
									// frame (ratio 5) in a 728x208 panel (3.5) gets width 728 and
									// height (int)(728/5)=145. A 640x480 frame (1.33) gets height
									// 208 and width (int)(208*1.333)=277.
									double dRatioImage = (double)m_oSequenzDataImage.Width/(double)m_oSequenzDataImage.Height;
									double dRatioPanel = (double)m_oPnlImage.Width/(double)m_oPnlImage.Height;

									if(dRatioImage >= dRatioPanel)
									{//image width is multiple of panel width
										m_oImageCtrl.Width = m_oPnlImage.Width;
										m_oImageCtrl.Height = (int)(m_oImageCtrl.Width / dRatioImage);
									}
									else
									{//image height is multiple of panel height
										m_oImageCtrl.Height = m_oPnlImage.Height;
										m_oImageCtrl.Width = (int)(m_oImageCtrl.Height * dRatioImage);
									}
								}

								// The picture box's previous image is disposed once a different
								// object replaces it.
								Image oOldImage = m_oImageCtrl.Image;
								m_oImageCtrl.Image = m_oSequenzDataImage;
								bImageChanged = true;
								if(m_oImageCtrl.Image != oOldImage && oOldImage != null)
								{ 
									oOldImage.Dispose();
									oOldImage = null;
								}

								if(m_bShowHistogram == true)
									m_oHistogram_Ctrl.SetHistogramImage(oBitmapForHistogram);

								// The histogram bitmap is disposed right after SetHistogramImage
								// returns.
								if(oBitmapForHistogram != null)
								{
									oBitmapForHistogram.Dispose();
									oBitmapForHistogram = null;
								}
							}

						// With no image in the entry the box is emptied without disposing
						// anything.
						if(m_oSequenzDataImage == null)
						{
							m_oImageCtrl.Image = null;
							bImageChanged = true;
						}

						// The lists are filled only in display style 0, and only for new data or a
						// forced redraw.
						if(bNewData == true)
							if(DisplayStyle == 0)
							{
								// The status list has two fixed rows: row 0 holds the image number
								// and row 1 the image time. Missing rows are added; existing rows
								// change only when the text differs, so the list repaints only on
								// change.
								int ListViewStatusListCount = m_oLstVStatus.Items.Count;
								string szTemp = "";
								szTemp = m_lSequenzDataCounter.ToString();
								if(ListViewStatusListCount < 1)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageNumber));
									m_oLstVStatus.Items[0].SubItems.Add(szTemp);
									bStatusListChanged = true;
								}
								else
								{
									if(m_oLstVStatus.Items[0].SubItems[1].Text != szTemp)
									{
										m_oLstVStatus.Items[0].SubItems[1].Text = szTemp;
										bStatusListChanged = true;
									}
								}

								szTemp = FormatDateTime(m_oSequenzDataTime);
								if(ListViewStatusListCount < 2)
								{
									m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTime));
									m_oLstVStatus.Items[1].SubItems.Add(szTemp);
									bStatusListChanged = true;
								}
								else
								{
									if(m_oLstVStatus.Items[1].SubItems[1].Text != szTemp)
									{
										m_oLstVStatus.Items[1].SubItems[1].Text = szTemp;
										bStatusListChanged = true;
									}
								}
															
								if(m_oSequenzDataIOList != null)
								{
									// A change in row count clears the view, and the loop below
									// rebuilds it row by row.
									if(m_oSequenzDataIOList.Count != m_oLstVIOList.Items.Count)
									{
										m_oLstVIOList.Items.Clear();
										bIOListChanged = true;
									}

									int ListViewIOListCount = m_oSequenzDataIOList.Count;
									for(int i = 0; i < ListViewIOListCount; i++)
									{
										ISequenzData_IOData oIO = m_oSequenzDataIOList[i] as ISequenzData_IOData;
										if(oIO != null)
										{
											// Row i is added when the view has i or fewer rows;
											// otherwise the existing row is updated in place.
											int ListViewIOListCount_reparatur = m_oLstVIOList.Items.Count;

											// Each IO item must implement both
											// IDevice_Parameter_ID and IDevice_Parameter; a failed
											// cast ends the pass in the outer catch.
											string strName = ((IDevice_Parameter_ID)oIO).Name; 
											string strValue = ((IDevice_Parameter)oIO).Value.ToString(); 
											
											if(ListViewIOListCount_reparatur <= i)
											{
												m_oLstVIOList.Items.Add(new ListViewItem(strName));
												// The state icon is chosen from the numeric value: 0
												// gives index 1 and anything else index 2.
												if(Convert.ToDouble(((IDevice_Parameter)oIO).Value) == 0)
													m_oLstVIOList.Items[i].StateImageIndex = 1;
												else
													m_oLstVIOList.Items[i].StateImageIndex = 2;

												m_oLstVIOList.Items[i].SubItems.Add(strValue);

												bIOListChanged = true;
											}
											else
											{
												if(Convert.ToDouble(((IDevice_Parameter)oIO).Value) == 0)
													m_oLstVIOList.Items[i].StateImageIndex = 1;
												else
													m_oLstVIOList.Items[i].StateImageIndex = 2;

												if(m_oLstVIOList.Items[i].SubItems[0].Text != strName)
												{
													m_oLstVIOList.Items[i].SubItems[0].Text = strName;
													bIOListChanged = true;
												}
												if(m_oLstVIOList.Items[i].SubItems[1].Text != strValue)
												{
													m_oLstVIOList.Items[i].SubItems[1].Text = strValue;
													bIOListChanged = true;
												}
											}
										}
									}
								}
								else if(m_oLstVIOList.Items.Count > 0)
								{
									m_oLstVIOList.Items.Clear();
									bIOListChanged = true;
								}
							}
					}
					catch(Exception exc)
					{
						Trace.WriteLine("UpdateLiveData in ValidData = true" + exc.Message);
					}

				}
				else
				{//ValidData = false
					try
					{
						if(m_oImageCtrl.Image != null)
						{
							Image oOldImage = m_oImageCtrl.Image;
							m_oImageCtrl.Image = null;
							bImageChanged = true;
							oOldImage.Dispose();
							oOldImage = null;
						}

						if(oBitmapForHistogram != null)
						{
							oBitmapForHistogram.Dispose();
							oBitmapForHistogram = null;
						}

						m_oLstVStatus.Items.Clear();
						bStatusListChanged = true;
						m_oLstVIOList.Items.Clear();
						bIOListChanged = true;
					}
					catch(Exception exc)
					{
						Trace.WriteLine("UpdateLiveData in ValidData = false" + exc.Message);
					}
				}

				// Update() is called only on the parts that changed, so they repaint right away.
				this.ResumeLayout();

				if(m_oImageCtrl != null)
					if(bImageChanged == true)
						m_oImageCtrl.Update();
						
				if(DisplayStyle == 0)
				{
					if(m_oLstVStatus != null)
						if(bStatusListChanged == true)
							m_oLstVStatus.Update();
					if(m_oLstVIOList != null)
						if(bIOListChanged == true)
							m_oLstVIOList.Update();
				}
			}
			catch(Exception exc)
			{
				Trace.WriteLine("UpdateLiveData Exception after ResumeLayout(true)" + exc.Message);
			}
			finally
			{
				//Order 94455 
				m_oUpdatingLiveData.Set();
			}
		}

		
		/// <summary>
		/// A visible control pulls data and registers as a viewer; a hidden one unregisters.
		/// Exceptions from the device are only traced.
		/// </summary>
		private void DeviceLiveCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			if(Visible)
			{
				UpdateLiveData();
				try
				{
					if(this.Device!=null)
						this.Device.LiveModeAutomatic_AddViewer(this);
				}
				catch
				{
					Trace.WriteLine("LiveModeAutomatic_AddViewer trew an exception");
				}
			}
			else
			{
				try
				{
					if(this.Device!=null)
						this.Device.LiveModeAutomatic_RemoveViewer(this);
				}
				catch
				{
					Trace.WriteLine("LiveModeAutomatic_RemoveViewer trew an exception");
				}
			}
		}

		/// <summary>
		/// Hooks the nearest ITabPage_BasicCtrl ancestor's events, which Dispose removes again. It
		/// then sets the combos, registers as a viewer and pulls the first data.
		/// </summary>
		private void DeviceLiveCtrl_Load(object sender, System.EventArgs e)
		{
			Control oParent = this.Parent;
			bool found = false;
			while(oParent != null && !found)
			{
				if(oParent is ITabPage_BasicCtrl)
					found = true;
				else
					oParent = oParent.Parent;
			}
			if(found == true)
			{
				ITabPage_BasicCtrl oPage = (ITabPage_BasicCtrl)oParent;
				oPage.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
				oPage.TabPageSelected += new System.EventHandler(this.OnTabPageSelected);
				oPage.TabPageDeSelected += new System.EventHandler(this.OnTabPageDeSelected);
			}

			m_iImageProcess = (int)m_oDevice.Device_Live_SequenzDataList.DisplayImage_Process;	
			// Setting the index raises the combo's handler, which writes the same value back to
			// the device's list.
			m_oCmBImageProcess.SelectedIndex = m_iImageProcess;

			m_oHistogram_Ctrl.DisplayType_VerticalScale = Histogram_Ctrl.eDisplayType_VerticalScale.Rel_Log;
			// Setting index 4 raises the scale handler, which sets the vertical scale again from
			// that index.
			m_oCmbBHistogramScale.SelectedIndex = 4;
			
			if(this.Device!=null)
				this.Device.LiveModeAutomatic_AddViewer(this);
			
			UpdateLiveData();
		}
		#endregion

		#region ITabPage_BasicCtrl Members
		public event System.EventHandler SelectedIndexChanged;
		
		private void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.SelectedIndexChanged != null)
				this.SelectedIndexChanged(sender, e);
		}

		public event System.EventHandler TabPageSelected;

		/// <summary>
		/// A newly selected page re-reads the newest entry and redraws even if its counter has not
		/// changed.
		/// </summary>
		private void OnTabPageSelected(object sender, System.EventArgs e)
		{
			m_bForceGetImage = true;
			m_bForceRedraw = true;
			DisplayUpdateControls();
			if(Visible)
			{
				UpdateLiveData();
				try
				{
					if(this.Device!=null)
						this.Device.LiveModeAutomatic_AddViewer(this);
				}
				catch
				{
					Trace.WriteLine("LiveModeAutomatic_AddViewer trew an exception");
				}
			}
			if(TabPageSelected!=null)			
				TabPageSelected(sender, e);
		}

		public event System.EventHandler TabPageDeSelected;
		
		/// <summary>
		/// Forwards the event first and then unregisters as a viewer; exceptions are only traced.
		/// </summary>
		private void OnTabPageDeSelected(object sender, System.EventArgs e)
		{
			if(TabPageDeSelected!=null)			
				TabPageDeSelected(sender, e);
			try
			{
				if(this.Device!=null)
					this.Device.LiveModeAutomatic_RemoveViewer(this);
			}
			catch
			{
				Trace.WriteLine("LiveModeAutomatic_RemoveViewer trew an exception");
			}
		}
		#endregion

		#region IDevice_BasicCtrl Members
		/// <summary>
		/// Every assignment forces a redraw and rebuilds the layout, even when the value is
		/// unchanged.
		/// </summary>
		public int DisplayStyle
		{
			set
			{
				m_iDisplay_Style = value;
				m_bForceRedraw = true;
				DisplayUpdateControls();
			}
			get
			{
				return m_iDisplay_Style;
			}
		}

		/// <summary>
		/// Returns 4/3 when called off the UI thread, when the image lock is busy, or when no ratio
		/// can be computed. Style 0 returns image panel width over the summed heights of toolbar,
		/// image panel and data panel, e.g. 728/(48+208+136)≈1.86. Other styles return frame width
		/// over frame height plus title height, e.g. 640/(480+16)≈1.29. A zero height is replaced
		/// by 1.
		/// </summary>
		public double DisplayPreferredAspectRatio
		{
			get
			{
				try
				{
					if(this.InvokeRequired == false)
					{
						if(DisplayStyle == 0)
						{
							if(m_oPnlImage != null)
							{
								double dHeight = (double)m_oPnlVideoTitel_Toolbar.Height + (double)m_oPnlImage.Height + (double)m_oPnlData.Height;
								if(dHeight == 0)
									dHeight = 1;
								return (double)m_oPnlImage.Width / dHeight;
							}
						}
						else if(Monitor.TryEnter(m_oSequenzDataImageLock) == true)
						{
							try
							{
								if(m_oSequenzDataImage != null)
								{
									double dHeight = (double)m_oSequenzDataImage.Height+(double)m_oPnlVideoTitel.Height;
									if(dHeight == 0)
										dHeight = 1;
									return m_oSequenzDataImage.Width / dHeight;
								}
							}
							catch(Exception exc)
							{
								Trace.WriteLine("DisplayPreferredAspectRatio exception: "+exc.Message);
							}
							finally
							{
								Monitor.Exit(m_oSequenzDataImageLock);
							}
						}
					}
				}
				catch(Exception exc)
				{
					Trace.WriteLine("DisplayPreferredAspectRatio exception: "+exc.Message);
				}

				return 4.0 / 3.0;
			}
		}

		public bool IsUsed()
		{
			return true;
		}

		public object InterfaceFunction(int iFunctionIndex, object oFunctionData)
		{
			return null;
		}

		public event System.EventHandler Device_LiveCtrl_EventHandler;
		#endregion

		#region IDevice_RecordCtrl Members


		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
		}

		#endregion

		#region  sonstiges
		private void m_oSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}

		private void Device_LiveCtrl_SizeChanged(object sender, System.EventArgs e)
		{	
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}
		#endregion

		/// <summary>
		/// Appends a dot and the first six fraction digits (truncated) to the culture's default
		/// date-time text; a time 0.0012345 s past the second gives ".001234".
		/// </summary>
		protected string FormatDateTime(DateTime oTime)
		{
			return(oTime.ToString() + "." + oTime.ToString("ffffff"));
		}

		#region histogram
		/// <summary>
		/// Changing the checkbox forces a redraw, so the histogram is filled at once when it is
		/// turned on.
		/// </summary>
		private void m_oChBDisplayHistogram_CheckedChanged(object sender, System.EventArgs e)
		{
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
			// The combo index is cast directly to the enum, so the item order set in Translate
			// defines the scale values.
			m_oHistogram_Ctrl.DisplayType_VerticalScale = (Histogram_Ctrl.eDisplayType_VerticalScale)m_oCmbBHistogramScale.SelectedIndex;
		}
		#endregion

		#region Image Process
		/// <summary>
		/// The choice is stored on the device's live list, which keeps it for this and any other
		/// viewer that reads DisplayImage_Process.
		/// </summary>
		private void m_oCmBImageProcess_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iImageProcess = m_oCmBImageProcess.SelectedIndex;
			if(m_oDevice != null)
				m_oDevice.Device_Live_SequenzDataList.DisplayImage_Process = (eImageProcess)m_iImageProcess;
		}

		/// <summary>
		/// The live list's style change forces a fresh read and redraw of the newest entry.
		/// </summary>
		protected virtual void OnDisplayStyleChanged(object sender, System.EventArgs e)
		{
			m_bForceGetImage = true;
			m_bForceRedraw = true;
			DisplayUpdateControls();
		}
		#endregion

		#region Bild speichern
		/// <summary>
		/// Saves the newest entry's image as JPEG under a name built from device name, entry time
		/// and counter. Characters not valid in a path, plus ':', '\', '/', '*' and '?', become
		/// '_', so "Cam 12:30:05 #42.jpg" becomes "Cam 12_30_05 #42.jpg". The list's SyncRoot stays
		/// locked while the dialog is open, so worker passes skip until it closes.
		/// </summary>
		private void m_oMnuItem_SaveImage_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(m_oDevice == null)
					return;

				ISequenzDataList oSequenzList = m_oDevice.Live_SequenzDataList;
				if(oSequenzList != null)
				{
					lock(oSequenzList.SyncRoot)
					{
						int i = oSequenzList.Count - 1;
						if(i >= 0)
						{
							Device_SequenzData oSequenz = oSequenzList[i] as Device_SequenzData;
							if((oSequenz != null) && (oSequenz.IsDisposed() == false))
							{
								Bitmap oImage = oSequenz.Image;
								if(oImage != null)
								{
									string strFileName = m_oDevice.DeviceName + " " + oSequenz.Time + " #" + oSequenz.Counter + ".jpg";
									for(int iIndex = 0; iIndex < Path.InvalidPathChars.Length; iIndex ++)
										strFileName = strFileName.Replace(Path.InvalidPathChars[iIndex], '_');
									strFileName = strFileName.Replace(':', '_');
									strFileName = strFileName.Replace('\\', '_');
									strFileName = strFileName.Replace('/', '_');
									strFileName = strFileName.Replace('*', '_');
									strFileName = strFileName.Replace('?', '_');

									SaveFileDialog oSaveFileDialog = new SaveFileDialog();
									oSaveFileDialog.DefaultExt = "jpg";
									oSaveFileDialog.AddExtension = true;
									oSaveFileDialog.Filter = Device.Translate("FileFilter.JPEG", "Bild (*.jpg)|*.jpg");
									oSaveFileDialog.FilterIndex = 0;
									oSaveFileDialog.FileName = strFileName;
									if(oSaveFileDialog.ShowDialog() != DialogResult.OK)
										return;

									// JPEG is written whatever extension the user typed.
									oImage.Save(oSaveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
								}
							}
						}
					}
				}
			}
			catch(Exception exc)
			{
				Trace.WriteLine("m_oMnuItem_SaveImage_Click: " + exc.Message);
			}
		}
		#endregion

		private void m_oLblVideoTitle_Toolbar_Click(object sender, System.EventArgs e)
		{		
		}

		private void m_oLblDeviceTitle_Toolbar_Click(object sender, System.EventArgs e)
		{		
		}
	}
}
