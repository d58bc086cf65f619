#region NameSpaces 

using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using System.Resources;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	#region Class Device_ExportCtrl
	public class Device_ExportCtrl : UserControl, IDevice_ExportCtrl
	{

		#region Construction and Termination

		public Device_ExportCtrl (Device_Device oDevice)
		{
			if( oDevice == null )
				throw new System.ArgumentNullException ("Device oDevice", "Device_ExportCtrl(): Contructor was called with null reference");
			m_oDevice = oDevice;
				
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			((IHelp_Provider)this.Device).AddHelpSupport(this);

			// register for lanaguage change messages
			m_oDevice.Translation_Host.LanguageChanged += new EventHandler(OnLanguageChanged);

			// translate controls
			Translate();
			
			//the following is to prevent annoying unnecessary window repainting
			m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;
		}

		/// <summary>
		/// Help and language registrations are undone in Dispose; this finalizer undoes them only
		/// when the control was never disposed.
		/// </summary>
		~Device_ExportCtrl()
		{
			// remove this help_requestor from device help_provider collection
			IHelp_Host_V0102 oHost = Device as IHelp_Host_V0102;
			if(oHost != null)
				oHost.RemoveHelpSupport(this);
			else System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " +ToString());

			// de-register form translation events
			if (m_oDevice != null && m_oDevice.Translation_Host != null)
				m_oDevice.Translation_Host.LanguageChanged -= new EventHandler(OnLanguageChanged);

			// Cleared last, after both unregistrations that need the device.
			m_oDevice = null;
		}
		#endregion


		#region Disposing
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				IHelp_Host_V0102 oHost = Device as IHelp_Host_V0102;
				if(oHost != null)
					oHost.RemoveHelpSupport(this);
				if (m_oDevice != null && m_oDevice.Translation_Host != null)
					m_oDevice.Translation_Host.LanguageChanged -= new EventHandler(OnLanguageChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


		#region Componenten set by Designer
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			m_oImageCtrl = new System.Windows.Forms.PictureBox();
			m_oSplitter = new System.Windows.Forms.Splitter();
			m_oPnlIOStatus = new System.Windows.Forms.Panel();
			m_oLblCounterTitle = new System.Windows.Forms.Label();
			m_oLblCounter = new System.Windows.Forms.Label();
			m_oLblImageTimeTitel = new System.Windows.Forms.Label();
			m_oLblImageTime = new System.Windows.Forms.Label();
			m_oPnlIOStatus.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oImageCtrl
			// 
			m_oImageCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			m_oImageCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			m_oImageCtrl.Location = new System.Drawing.Point(5, 5);
			m_oImageCtrl.Name = "m_oImageCtrl";
			m_oImageCtrl.Size = new System.Drawing.Size(395, 350);
			m_oImageCtrl.TabIndex = 3;
			m_oImageCtrl.TabStop = false;
			// 
			// m_oSplitter
			// 
			m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			m_oSplitter.Location = new System.Drawing.Point(400, 5);
			m_oSplitter.Name = "m_oSplitter";
			m_oSplitter.Size = new System.Drawing.Size(8, 350);
			m_oSplitter.TabIndex = 14;
			m_oSplitter.TabStop = false;
			// 
			// m_oPnlIOStatus
			// 
			m_oPnlIOStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			m_oPnlIOStatus.Controls.Add(m_oLblCounterTitle);
			m_oPnlIOStatus.Controls.Add(m_oLblCounter);
			m_oPnlIOStatus.Controls.Add(m_oLblImageTimeTitel);
			m_oPnlIOStatus.Controls.Add(m_oLblImageTime);
			m_oPnlIOStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			m_oPnlIOStatus.Location = new System.Drawing.Point(408, 5);
			m_oPnlIOStatus.Name = "m_oPnlIOStatus";
			m_oPnlIOStatus.Size = new System.Drawing.Size(227, 350);
			m_oPnlIOStatus.TabIndex = 15;
			// 
			// m_oLblCounterTitle
			// 
			m_oLblCounterTitle.Location = new System.Drawing.Point(8, 16);
			m_oLblCounterTitle.Name = "m_oLblCounterTitle";
			m_oLblCounterTitle.Size = new System.Drawing.Size(88, 16);
			m_oLblCounterTitle.TabIndex = 1;
			m_oLblCounterTitle.Text = "Image Counter:";
			// 
			// m_oLblCounter
			// 
			m_oLblCounter.Location = new System.Drawing.Point(96, 16);
			m_oLblCounter.Name = "m_oLblCounter";
			m_oLblCounter.Size = new System.Drawing.Size(88, 16);
			m_oLblCounter.TabIndex = 1;
			m_oLblCounter.Text = "1";
			// 
			// m_oLblImageTimeTitel
			// 
			m_oLblImageTimeTitel.Location = new System.Drawing.Point(8, 32);
			m_oLblImageTimeTitel.Name = "m_oLblImageTimeTitel";
			m_oLblImageTimeTitel.Size = new System.Drawing.Size(88, 16);
			m_oLblImageTimeTitel.TabIndex = 1;
			m_oLblImageTimeTitel.Text = "Image Time:";
			// 
			// m_oLblImageTime
			// 
			m_oLblImageTime.Location = new System.Drawing.Point(96, 32);
			m_oLblImageTime.Name = "m_oLblImageTime";
			m_oLblImageTime.Size = new System.Drawing.Size(88, 16);
			m_oLblImageTime.TabIndex = 1;
			m_oLblImageTime.Text = "1";
			// 
			// Device_ExportCtrl
			// 
			Controls.AddRange(new System.Windows.Forms.Control[] {
																	 m_oPnlIOStatus,
																	 m_oSplitter,
																	 m_oImageCtrl});
			DockPadding.All = 5;
			Name = "Device_ExportCtrl";
			Size = new System.Drawing.Size(640, 360);
			m_oPnlIOStatus.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region public properties

		public IDevice Device
		{
			get
			{
				return m_oDevice;
			}
		}

		#endregion


		#region IDevice_BasicCtrl

		// events
		public event EventHandler SelectedIndexChanged;
		public virtual void SelectedIndexChanged_Raise(object sender, System.EventArgs e)
		{
			// Copy to a temporary variable to be thread-safe.
			EventHandler SelectedIndexChangedTemp = SelectedIndexChanged;
			if (SelectedIndexChangedTemp != null)
				SelectedIndexChangedTemp(sender, e);
		}

		public event EventHandler TabPageSelected;
		public virtual void TabPageSelected_Raise(object sender, System.EventArgs e)
		{
			// Copy to a temporary variable to be thread-safe.
			EventHandler TabPageSelectedTemp = TabPageSelected;
			if (TabPageSelectedTemp != null)
				TabPageSelectedTemp(sender, e);
		}

		public event EventHandler TabPageDeSelected;
		public virtual void TabPageDeSelected_Raise(object sender, System.EventArgs e)
		{
			// Copy to a temporary variable to be thread-safe.
			EventHandler TabPageDeSelectedTemp = TabPageDeSelected;
			if (TabPageDeSelectedTemp != null)
				TabPageDeSelectedTemp(sender, e);
		}


		// public methods
		public void LoadPreferences(string strFamilyPath)
		{
			// no controls to load
		}

		public void SavePreferences(string strFamilyPath)
		{
			// no controls to save
		}
		#endregion


		#region public methodes

		/// <summary>
		/// Refreshes the controls first, then notifies DisplayUpdate listeners, so listeners see
		/// the refreshed state.
		/// </summary>
		public void DisplayUpdateControls( )
		{
			UpdateData(false);
			DisplayUpdate_Raise();
		}

		public event EventHandler DisplayUpdate;
		public void DisplayUpdate_Raise()
		{
			// Raised with null event arguments; handlers must not dereference e. Unlike the other
			// raisers the field is not copied first.
			if (DisplayUpdate != null)
				DisplayUpdate(this, null);
		}

		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}

		#endregion



		#region protected - helper function 

		protected void Translate ()
		{
			if (m_oDevice != null)
			{
			}
		}


		protected delegate void UpdateDataInvoker(bool saveandvalidate);
		

		/// <summary>
		/// Marshals onto the UI thread when called from another thread; Invoke blocks the caller
		/// until the worker has finished.
		/// </summary>
		public virtual void UpdateData(bool saveandvalidate)
		{
			if ( this.InvokeRequired )
			{
				UpdateDataInvoker flDel = new UpdateDataInvoker(UpdateData_Worker);
				Object[] args = new Object[1]{saveandvalidate};
				// Invoke synchronously blocks and waits for completion
				this.Invoke(flDel, args);
			}
			else 
				UpdateData_Worker(saveandvalidate);
		}
 

		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if(saveandvalidate)
			{
			}
			else
			{
			}
			// Forces an immediate repaint of invalidated areas instead of waiting for the message
			// loop.
			this.Update();
		}

		public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
		{
		}

		/// <summary>
		/// Ignored while hidden or without arguments, so a hidden panel does no lookups during
		/// playback.
		/// </summary>
		public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
		{

			// check whether it's visible and data is used.
			if ( !Visible  || e == null)
				return;


			// retrieve the time reference
			DateTime oTime						= e.FrameTime;
			// Read but not used below; only FrameTime selects the data.
			DateTime oStartTime					= e.ReferenceTime;

			// get reference to the SequenzDataList
			ISequenzDataList oDataList			= m_oDevice.Record_SequenzDataList;

			// retrieve the  data
			if (oDataList != null)
			{
				// The record list is looked up by frame time; a null result leaves the labels
				// showing the previous frame.
				Object oData					= oDataList.GetSequenzData(oTime);

				// check version
				if (oData != null)
				{

					// version 1 of sequenz data
					if ( oData is Device_SequenzData )
					{
						Device_SequenzData oDataExt	= (Device_SequenzData) oData;
						m_oLblCounter.Text			= oDataExt.Counter.ToString();
						m_oLblImageTime.Text		= oDataExt.Time.ToString();
						
						// Stays null, so the picture box keeps whatever image it already had.
						System.Drawing.Image oImage = null;
						
						if  (oImage != null)
						{
							m_oImageCtrl.Image      = oImage;
						}
					}
				}
			}


		}

		/// <summary>
		/// determines how the displaypart should look like.
		/// 0 = both; 1 = only ctrl; 2 = only status; 
		/// </summary>
		public int DisplayStyle
		{
			set
			{
				m_iDisplay_Style = value;
				// Only 1 hides the status area and gives the image the full width; 0, 2 and any
				// other value all show image, splitter and status side by side.
				if(m_iDisplay_Style == 1)
				{
					m_oPnlIOStatus.Hide();
					m_oSplitter.Hide();
					// Fill lets the image take the space freed by the hidden panel; Left restores
					// the fixed width next to the splitter.
					m_oImageCtrl.Dock = DockStyle.Fill;
				}
				else
				{
					m_oPnlIOStatus.Show();
					m_oSplitter.Show();
					m_oImageCtrl.Dock = DockStyle.Left;
				}
			}
			get
			{
				return m_iDisplay_Style;
			}
		}

		/// <summary>
		/// returns the preferred cha aspected ratio (divide true width by true height)
		/// </summary>
		public double DisplayPreferredAspectRatio
		{
			get
			{
				// Fixed 4:3, i.e. width 4 for height 3; 1.333 regardless of the image shown.
				return 4.0/3.0;
			}
		}

		/// <summary>
		/// flag whether export is used or not
		/// </summary>
		public bool IsUsed()
		{
			// Always true, so the export is always reported as used.
			return true;
		}

		/// <summary>
		/// execute a command in this interface implementation
		/// </summary>
		public Object InterfaceFunction(int iFunctionIndex, Object oFunctionData)
		{
			// no commands available yet
			return null;
		}

		#endregion



		#region Device_ExportCtrl Events
		public event EventHandler Device_ExportCtrl_EventHandler;

		public virtual void Device_ExportCtrl_EventHandler_Raise(object sender, EventArgs e)
		{
			// Copy to a temporary variable to be thread-safe.
			EventHandler Device_ExportCtrl_EventHandlerTemp = Device_ExportCtrl_EventHandler;
			if (Device_ExportCtrl_EventHandlerTemp != null)
				Device_ExportCtrl_EventHandlerTemp(sender, e);
		}
		#endregion

		#region private member

		private System.Windows.Forms.PictureBox m_oImageCtrl;
		private System.Windows.Forms.Splitter m_oSplitter;
		private System.Windows.Forms.Panel m_oPnlIOStatus;
		/// <summary> 
		/// device using this control
		/// </summary>
		private Device_Device			m_oDevice				= null;

		/// <summary>
		/// determines hot the displaypart should look like.
		/// 0 = both; 1 = only ctrl; 2 = only status; 
		/// </summary>
		protected int m_iDisplay_Style							= 0;

		private System.Windows.Forms.Label m_oLblCounterTitle;
		private System.Windows.Forms.Label m_oLblCounter;
		private System.Windows.Forms.Label m_oLblImageTimeTitel;
		private System.Windows.Forms.Label m_oLblImageTime;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#endregion

	}
	#endregion // Device_ExportCtrl
}
