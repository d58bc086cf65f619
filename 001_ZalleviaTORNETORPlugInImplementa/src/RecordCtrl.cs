/*
 * Shows one device inside a tab-hosted panel: a header strip with the device's display name sits
 * above a panel that holds the device's own record control. oShowRecordCtrl_Selected creates that
 * record control lazily from the IDevice. UpdateData refreshes the header name, switching to the
 * UI thread when needed. On Load the control finds the nearest ancestor implementing
 * ITabPage_BasicCtrl and subscribes to its selection events; Dispose repeats the search and
 * unsubscribes. After disposal the disposed flag makes update calls return early, because the
 * device reference has been cleared.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;

	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
	using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


	/// <summary>
	///  Control to display the properties of a device.
	/// </summary>
	public class RecordCtrl : System.Windows.Forms.UserControl , ITabPage_BasicCtrl_V0101
	{
		#region Delegates
		/// <summary>
		/// The signature matches UpdateData_Worker, so Control.Invoke can run the worker on the
		/// thread that owns the handle.
		/// </summary>
		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		#endregion Delegates

		#region Events

		public event System.EventHandler SelectedIndexChanged;
		public event System.EventHandler TabPageSelected;
		public event System.EventHandler TabPageDeSelected;

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
		}

		private void OnTabPageSelected(object sender, EventArgs e)
		{
			// The header name is refreshed before the event is forwarded, so subscribers see the
			// current display name.
			UpdateData(false);

			if (TabPageSelected != null) TabPageSelected(sender, e);
		}

		private void OnTabPageDeSelected(object sender, EventArgs e)
		{
			if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
		}

		#endregion Events

		#region Internal Variables
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel m_oPnlRecordData;
		private System.Windows.Forms.Panel m_oPnlTop;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		#endregion Internal Variables

		#region Module Variables
		/// <summary>
		/// Supplies both the display name and the record control; it is set to null once disposed.
		/// </summary>
		private IDevice m_itfDevice = null;


		private SingleSequenz m_oSingleSequenz = null;
		/// <summary>
		/// The child control comes from the device. It stays null until oShowRecordCtrl_Selected
		/// first runs, and RemoveDeviceRecordCtrl disposes it.
		/// </summary>
		private Control m_oDeviceRecordCtrl = null;
		#endregion Module Variables

		#region Protected Member Variables
		/// <summary>
		/// Set once at the start of Dispose(true). DisplayUpdateControls, UpdateData_Worker and
		/// oShowRecordCtrl_Selected check it, so nothing touches the cleared device afterwards.
		/// </summary>
		protected bool m_bIsDisposed = false;
		/// <summary>
		/// When false, DisplayUpdateControls and DisplayUpdate_Raise do nothing.
		/// </summary>
		protected bool m_bEnableDisplayUpdate = true;
		#endregion Protected Member Variables


		#region Constructor
		public RecordCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)
		{
			if (oSingleSequenz == null) throw new ArgumentNullException("SingleSequenz oSingleSequenz", "RecordCtrl(): Contructor was called with null reference");
			if (itfDevice == null) throw new ArgumentNullException("IDevice itfDevice", "RecordCtrl(): Contructor was called with null reference");

			m_oSingleSequenz = oSingleSequenz;
			m_itfDevice = itfDevice;

			InitializeComponent();

			m_oSingleSequenz.AddHelpSupport(this);
		}
		#endregion Constructor

		#region Destructor

		~RecordCtrl()
		{
			// The finalizer passes false, so unsubscribing and child disposal are skipped and only
			// the base class runs.
			this.Dispose(false);
		}

		protected override void Dispose(bool disposing)
		{
			// The flag makes the release block run only once, even if Dispose is called again.
			// components and the base are still disposed on every call that passes true.
			if (disposing && !m_bIsDisposed)
			{
				m_bIsDisposed = true;
				// If you need thread safety, use a lock around these  
				// These cleanup will be done only once. 

				this.RemoveDeviceRecordCtrl();
				m_oDeviceRecordCtrl = null;

				// This is the same ancestor search as in RecordCtrl_Load, so the handlers removed
				// here are the ones added there. If the control is no longer parented, no ancestor
				// is found and nothing is unsubscribed.
				Control oTmp = this.Parent;
				bool brelease = false;
				while (oTmp != null && !brelease)
				{
					if (oTmp is ITabPage_BasicCtrl)
					{
						brelease = true;
					}
					else
					{
						oTmp = oTmp.Parent;
					}
				}
				if (brelease)
				{
					ITabPage_BasicCtrl oTabPG = (ITabPage_BasicCtrl)oTmp;

					oTabPG.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);
					oTabPG.TabPageSelected -= new EventHandler(OnTabPageSelected);
					oTabPG.TabPageDeSelected -= new EventHandler(OnTabPageDeSelected);
				}


				m_itfDevice = null;
				m_oSingleSequenz = null;

			}
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion Destructor

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(RecordCtrl));


			this.m_oPnlRecordData = new System.Windows.Forms.Panel();
		  this.m_oPnlTop = new System.Windows.Forms.Panel();
		  this.m_oLblDeviceName = new System.Windows.Forms.Label();
		  this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
		  this.m_oPnlTop.SuspendLayout();
		  this.SuspendLayout();
			// 
			// m_oPnlRecordData
			// 
			this.m_oPnlRecordData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlRecordData.Location = new System.Drawing.Point( 0, 24);
			this.m_oPnlRecordData.Name = "m_oPnlRecordData";
			this.m_oPnlRecordData.Size = new System.Drawing.Size( 528, 232);
			this.m_oPnlRecordData.TabIndex = 16;
			// 
			// m_oPnlTop
			// 
			this.m_oPnlTop.BackColor = SystemColors.InactiveBorder;
			this.m_oPnlTop.BorderStyle = BorderStyle.Fixed3D;
			this.m_oPnlTop.Controls.Add(m_oLblDeviceName);
			this.m_oPnlTop.Controls.Add(m_oPBoxDeviceCtrl);
			this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlTop.Location = new System.Drawing.Point( 0, 0);
			this.m_oPnlTop.Name = "m_oPnlTop";
			this.m_oPnlTop.Size = new System.Drawing.Size( 528, 24);
			this.m_oPnlTop.TabIndex = 17;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Dock = DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999f, ((System.Drawing.FontStyle)(FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point( 20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size( 504, 20);
			this.m_oLblDeviceName.TabIndex = 2;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPBoxDeviceCtrl
			// 
			this.m_oPBoxDeviceCtrl.BorderStyle = BorderStyle.FixedSingle;
			this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(rm.GetObject("m_oPBoxDeviceCtrl.Image")));
			this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point( 0, 0);
			this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
			this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size( 20, 20);
			this.m_oPBoxDeviceCtrl.SizeMode = PictureBoxSizeMode.CenterImage;
			this.m_oPBoxDeviceCtrl.TabIndex = 3;
			this.m_oPBoxDeviceCtrl.TabStop = false;
			// 
			// RecordCtrl
			// 
			this.Controls.Add(this.m_oPnlRecordData);
			this.Controls.Add(this.m_oPnlTop);
			this.Name = "RecordCtrl";
			this.Size = new System.Drawing.Size( 528, 256);
			this.Load += new EventHandler(RecordCtrl_Load);
			this.m_oPnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		/// <summary>
		/// Subscription waits for Load because the Parent chain is in place only once the control
		/// sits in its tab page. With no ITabPage_BasicCtrl ancestor, no events are forwarded.
		/// </summary>
		private void RecordCtrl_Load(object sender, System.EventArgs e)
		{
			Control oTmp = this.Parent;
			bool brelease = false;
			while (oTmp != null && !brelease)
			{
				if (oTmp is ITabPage_BasicCtrl)
				{
					brelease = true;
				}
				else
				{
					oTmp = oTmp.Parent;
				}
			}
			if (brelease)
			{
				ITabPage_BasicCtrl oTabPG = (ITabPage_BasicCtrl)oTmp;

				oTabPG.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
				oTabPG.TabPageSelected += new EventHandler(OnTabPageSelected);
				oTabPG.TabPageDeSelected += new EventHandler(OnTabPageDeSelected);
			}
		}

		#region Methods

		public void RemoveDeviceRecordCtrl()
		{
			if (m_oDeviceRecordCtrl != null)
			{
				// The child is disposed before it is removed from the panel. The Contains check
				// keeps Remove from running when the child is no longer there.
				m_oDeviceRecordCtrl.Dispose();
				if (m_oPnlRecordData.Controls.Contains(m_oDeviceRecordCtrl)) m_oPnlRecordData.Controls.Remove(m_oDeviceRecordCtrl);

				m_oDeviceRecordCtrl = null;
			}
		}

		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}

		protected void Translate()
		{

		}


		#region ITabPage_BasicCtrl Members


		public virtual void LoadPreferences(string strFamilyPath)
		{
		}

		public virtual void SavePreferences(string strFamilyPath)
		{
		}


		public bool EnableDisplayUpdate
		{
			get { return m_bEnableDisplayUpdate; }
			set { m_bEnableDisplayUpdate = value; }
		}


		/// <summary>
		///  this function is needed to update all entries in every TabPages
		///  must be called from main form
		/// </summary>
		public virtual void DisplayUpdateControls()
		{
			if (!m_bEnableDisplayUpdate) return;
			if (m_bIsDisposed) return;

			// A child that also implements ITabPage_BasicCtrl refreshes itself before this control
			// updates its own header.
			if (
				m_oDeviceRecordCtrl != null
				&& m_oDeviceRecordCtrl is ITabPage_BasicCtrl
				)
			{
				((ITabPage_BasicCtrl)m_oDeviceRecordCtrl).DisplayUpdateControls();
			}

			UpdateData(false);
			// The event is raised with null EventArgs, so handlers must not rely on e.
			this.DisplayUpdate_Raise();
		}

		public event EventHandler DisplayUpdate;

		public void DisplayUpdate_Raise()
		{
			if (!m_bEnableDisplayUpdate) return;

			if (DisplayUpdate != null) DisplayUpdate(this, null);
		}
		#endregion ITabPage_BasicCtrl Members


		public virtual void UpdateData(bool saveandvalidate)
		{
			// Calls from another thread go through Invoke and block until the UI thread has run
			// the worker.
			if (this.InvokeRequired)
			{
				UpdateDataInvoker Invoker = new UpdateDataInvoker(this.UpdateData_Worker);
				this.Invoke(Invoker, new object[] { saveandvalidate });
			}
			else
			{
				this.UpdateData_Worker(saveandvalidate);
			}
		}

		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if (m_bIsDisposed) return;

			// Only the false branch does work: it copies the device's display name into the header
			// label.
			if (saveandvalidate)
			{


			}
			else
			{
				m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
			}
		}
		public System.Drawing.Size oShowRecordCtrl_Selected(Control oParent, Rectangle oRectShow)
		{
			if (m_bIsDisposed) return new Size(0, 0);
			// The record control is requested from the device only while none is held. If the
			// device returns null, the panel stays empty and only the header is updated.
			if (m_oDeviceRecordCtrl == null) m_oDeviceRecordCtrl = m_itfDevice.GetNewRecordCtrl();
			if (m_oDeviceRecordCtrl != null)
			{
				// This check stops a repeated call from adding the same child twice; oParent and
				// oRectShow are not used.
				if (!m_oPnlRecordData.Controls.Contains(m_oDeviceRecordCtrl))
				{
					m_oPnlRecordData.Controls.Add(m_oDeviceRecordCtrl);
					m_oDeviceRecordCtrl.Parent = m_oPnlRecordData;
					m_oDeviceRecordCtrl.Dock = DockStyle.Fill;
					m_oDeviceRecordCtrl.Show();
				}
			}

			UpdateData(false);
			Update();
			// Returns this control's current size, or 0 by 0 once disposed.
			return this.Size;
		}

		#endregion Methods


	}
}
