/*
 * A Windows Forms control that shows recorded device data as an image area on the left and a
 * status panel on the right with an image counter and an image time, split by a splitter. The
 * constructor needs a device, adds help support and subscribes to the device's language-changed
 * event, which Dispose unsubscribes again. When recorded data arrives, the frame time from the
 * event arguments is used to look up sequence data in the device's record list, and that entry's
 * counter and time are written into the labels. DisplayStyle switches between an image-only layout
 * and the image-plus-panel layout. Live data is ignored.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

	/// <summary>
	/// Summary description for Device_ExportCtrl.
	/// </summary>
	public class Device_ExportCtrl : System.Windows.Forms.UserControl, IDevice_ExportCtrl
	{
		private System.Windows.Forms.PictureBox m_oImageCtrl;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.Panel m_oPnlIOStatus;
		private System.Windows.Forms.Label m_oLblCounterTitle;
		private System.Windows.Forms.Label m_oLblCounter;
		private System.Windows.Forms.Label m_oLblImageTimeTitel;
		private System.Windows.Forms.Label m_oLblImageTime;

		public IDevice Device { get { return m_oDevice; } }
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Device_Device m_oDevice = null;

		/// <summary>
		/// Throws ArgumentNullException for a null device. The device is stored before
		/// InitializeComponent so that the help and translation steps that follow can use it.
		/// </summary>
		public Device_ExportCtrl(Device_Device oDevice)
		{
			if (oDevice == null)
				throw new ArgumentNullException("Device oDevice", "Device_ExportCtrl(): Contructor was called with null reference");

			m_oDevice = oDevice;
			InitializeComponent();

			m_oDevice.AddHelpSupport(this);

			m_oDevice.Translation_Host.LanguageChanged += new System.EventHandler(OnLanguageChanged);
			Translate();

			// Set after InitializeComponent, so a shown image is scaled to the picture box's size
			// instead of being drawn at its own size.
			m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;
		}

		/// <summary>
		/// Detaches from the language event if the device and its translation host still exist,
		/// then drops the device reference.
		/// </summary>
		~Device_ExportCtrl()
		{
			if ((m_oDevice != null) && (m_oDevice.Translation_Host != null))
				m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(OnLanguageChanged);

			m_oDevice = null;
		}

		#region implementation of ITabPage_BasicCtrl

		public event System.EventHandler SelectedIndexChanged;
		public event System.EventHandler TabPageSelected;
		public event System.EventHandler TabPageDeSelected;

		#endregion

		#region implementation of IDevice_BasicCtrl

		public void LoadPreferences(string strFamilyPath)
		{
		}

		public void SavePreferences(string strFamilyPath)
		{
		}

		/// <summary>
		/// Refreshes the control without saving, then raises DisplayUpdate with null event
		/// arguments, so handlers must not rely on the arguments.
		/// </summary>
		public void DisplayUpdateControls()
		{
			UpdateData(false);
			if (DisplayUpdate != null)
				DisplayUpdate(this, null);
		}

		public event System.EventHandler DisplayUpdate;

		#endregion

		#region IO methodes

		protected delegate void UpdateDataInvoker(bool saveandvalidate);

		/// <summary>
		/// new method to update/show the data
		/// </summary>
		/// <param name="saveandvalidate"></param>
		public virtual void UpdateData(bool saveandvalidate)
		{
			// Invoke is synchronous: a caller on another thread blocks until the worker has run on
			// the control's UI thread.
			if (this.InvokeRequired)
			{
				UpdateDataInvoker d = new UpdateDataInvoker(UpdateData_Worker);
				object[] o = {saveandvalidate};
				this.Invoke(d, o);
			}
			else
				UpdateData_Worker(saveandvalidate);
		}
		/// <summary>
		/// new method to update/show the data
		/// </summary>
		/// <param name="saveandvalidate"></param>

		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if (saveandvalidate)
			{
			}
			// Control.Update repaints invalidated areas immediately instead of waiting for the
			// next paint message.
			Update();
		}

		#endregion

		#region UserControl implementation

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The unsubscribe is tied to disposing, so it happens when the control is disposed
				// and not only when it is finalized.
				if ((m_oDevice != null) && (m_oDevice.Translation_Host != null))
					m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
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
			this.m_oImageCtrl = new System.Windows.Forms.PictureBox();
			this.m_oSplitter = new System.Windows.Forms.Splitter();
			this.m_oPnlIOStatus = new System.Windows.Forms.Panel();
			this.m_oLblCounterTitle = new System.Windows.Forms.Label();
			this.m_oLblCounter = new System.Windows.Forms.Label();
			this.m_oLblImageTimeTitel = new System.Windows.Forms.Label();
			this.m_oLblImageTime = new System.Windows.Forms.Label();
			this.m_oPnlIOStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oImageCtrl
			// 
			this.m_oImageCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oImageCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oImageCtrl.Location = new System.Drawing.Point(5, 5);
			this.m_oImageCtrl.Name = "m_oImageCtrl";
			this.m_oImageCtrl.Size = new System.Drawing.Size(395, 350);
			this.m_oImageCtrl.TabIndex = 3;
			this.m_oImageCtrl.TabStop = false;
			// 
			// m_oSplitter
			// 
			this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oSplitter.Location = new System.Drawing.Point(400, 5);
			this.m_oSplitter.Name = "m_oSplitter";
			this.m_oSplitter.Size = new System.Drawing.Size(8, 350);
			this.m_oSplitter.TabIndex = 14;
			this.m_oSplitter.TabStop = false;
			// 
			// m_oPnlIOStatus
			// 
			this.m_oPnlIOStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPnlIOStatus.Controls.Add(this.m_oLblCounterTitle);
			this.m_oPnlIOStatus.Controls.Add(this.m_oLblCounter);
			this.m_oPnlIOStatus.Controls.Add(this.m_oLblImageTimeTitel);
			this.m_oPnlIOStatus.Controls.Add(this.m_oLblImageTime);
			this.m_oPnlIOStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlIOStatus.Location = new System.Drawing.Point(408, 5);
			this.m_oPnlIOStatus.Name = "m_oPnlIOStatus";
			this.m_oPnlIOStatus.Size = new System.Drawing.Size(227, 350);
			this.m_oPnlIOStatus.TabIndex = 15;
			// 
			// m_oLblCounterTitle
			// 
			this.m_oLblCounterTitle.Location = new System.Drawing.Point(8, 16);
			this.m_oLblCounterTitle.Name = "m_oLblCounterTitle";
			this.m_oLblCounterTitle.Size = new System.Drawing.Size(88, 16);
			this.m_oLblCounterTitle.TabIndex = 1;
			this.m_oLblCounterTitle.Text = "Image Counter:";
			// 
			// m_oLblCounter
			// 
			this.m_oLblCounter.Location = new System.Drawing.Point(96, 16);
			this.m_oLblCounter.Name = "m_oLblCounter";
			this.m_oLblCounter.Size = new System.Drawing.Size(88, 16);
			this.m_oLblCounter.TabIndex = 1;
			this.m_oLblCounter.Text = "1";
			// 
			// m_oLblImageTimeTitel
			// 
			this.m_oLblImageTimeTitel.Location = new System.Drawing.Point(8, 32);
			this.m_oLblImageTimeTitel.Name = "m_oLblImageTimeTitel";
			this.m_oLblImageTimeTitel.Size = new System.Drawing.Size(88, 16);
			this.m_oLblImageTimeTitel.TabIndex = 1;
			this.m_oLblImageTimeTitel.Text = "Image Time:";
			// 
			// m_oLblImageTime
			// 
			this.m_oLblImageTime.Location = new System.Drawing.Point(96, 32);
			this.m_oLblImageTime.Name = "m_oLblImageTime";
			this.m_oLblImageTime.Size = new System.Drawing.Size(88, 16);
			this.m_oLblImageTime.TabIndex = 1;
			this.m_oLblImageTime.Text = "1";
			// 
			// Device_ExportCtrl
			// 
			this.Controls.Add(this.m_oPnlIOStatus);
			this.Controls.Add(this.m_oSplitter);
			this.Controls.Add(this.m_oImageCtrl);
			this.DockPadding.All = 5;
			this.Name = "Device_ExportCtrl";
			this.Size = new System.Drawing.Size(640, 360);
			this.m_oPnlIOStatus.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region implementation of ILanguage
		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}
		#endregion

		protected void Translate()
		{
			if (m_oDevice != null)
			{
			}
		}

		#endregion

		#region IDevice_ExportCtrl members

		/// <summary>
		/// this method gets called when there is new (live) data to display.
		/// The caller ensures that neither OnDisplayLiveData nor OnDisplayRecordData gets called, while
		/// another instance is currently executed. A thread safe situation is therefore given.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
		{
			// ignore for export ctrl
		}

		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{
			// Hidden controls skip the lookup, so the labels keep their last values until the
			// control is visible again.
			if ((!Visible) || (e == null))
				return;

			System.DateTime frametime = e.FrameTime;
			System.DateTime referenceTime = e.ReferenceTime;

			ISequenzDataList sequenzDataList = m_oDevice.Record_SequenzDataList;
			if (sequenzDataList != null)
			{
				// The frame time is the lookup key. A null entry, or an entry of any type other
				// than Device_SequenzData, leaves both labels unchanged.
				object oSequenzData = sequenzDataList.GetSequenzData(frametime);
				if ((oSequenzData != null) && (oSequenzData is Device_SequenzData))
				{
					Device_SequenzData seqData = (Device_SequenzData)oSequenzData;

					// For example, an entry with Counter 42 shows "42" next to "Image Counter:".
					m_oLblCounter.Text = seqData.Counter.ToString();
					m_oLblImageTime.Text = seqData.Time.ToString();
					Image img = null;
					if (img != null)
						m_oImageCtrl.Image = img;
				}
			}
		}

		public event System.EventHandler Device_ExportCtrl_EventHandler;

		public int DisplayStyle
		{
			set
			{
				m_iDisplay_Style = value;
				// Only the value 1 gives the image-only layout. Any other value, including the
				// default 0, shows the panel again and docks the image on the left. Hide keeps the
				// controls in the collection, so the docking order is preserved.
				if (m_iDisplay_Style == 1)
				{
					m_oPnlIOStatus.Hide();
					m_oSplitter.Hide();
					m_oImageCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
				}
				else
				{
					m_oPnlIOStatus.Show();
					m_oSplitter.Show();
					m_oImageCtrl.Dock = System.Windows.Forms.DockStyle.Left;
				}
			}
			get { return m_iDisplay_Style; }
		}

		public double DisplayPreferredAspectRatio
		{
			// Width over height is about 1.333, so a width of 640 corresponds to a height of 480.
			get { return 4.0 / 3.0; }
		}

		#endregion

		protected int m_iDisplay_Style = 0;

		#region IDevice_ExportCtrl members even more

		public bool IsUsed()
		{
			return true;
		}

		#endregion

		#region IDevice_ExportCtrl members even more

		protected System.Windows.Forms.Timer m_oTimer_VideoSpeed = null;

		#endregion

		#region implementation of IDevice_ExportCtrl

		/// <summary>
		/// Returns null for every function index and every data argument.
		/// </summary>
		public object InterfaceFunction(int iFunctionIndex, object oFunctionData)
		{
			return null;
		}

		#endregion
	}
}
