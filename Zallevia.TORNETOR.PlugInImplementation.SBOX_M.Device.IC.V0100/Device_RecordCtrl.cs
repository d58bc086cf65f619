using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100
{
	/// <summary>
	/// User control showing the symbolic sequence of a controlled recording as a stretched image,
	/// with an info label below that names the device.
	/// </summary>
	public class Device_RecordCtrl : UserControl, IDevice_RecordCtrl
	{
		private PictureBox m_oPBControlImage;
		private Label m_oLblInfo;

		/// =================================================================================================================
		/// <summary>
		///		Returns the connected device, but copied as a IDevice interface object. Other classes can only work with this interface.
		///     <br/>
		///     (see in Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice_RecordCtrl )
		/// </summary>
		/// -----------------------------------------------------------------------------------------------------------------
		public IDevice Device { get => m_oDevice; }
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
        /// This is the connected device.
        /// </summary>
        protected Device_Device m_oDevice = null;

		protected int m_iDisplay_Style = 0x000;



		/// -----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// The constructor of the Control sets the link to the device object
		/// </summary>
		/// <param name="oDevice">
		///     The device object, to which this control object belongs to
		/// </param>
		/// -----------------------------------------------------------------------------------------------------------------
		public Device_RecordCtrl(Device_Device oDevice)
		{
			// The device is required because the constructor subscribes to its translation host
			// and builds the label text from it.
			if ( oDevice == null ) throw new ArgumentNullException("Device oDevice", "Device_RecordCtrl(): Contructor was called with null reference");
			m_oDevice = oDevice;

			// Components must exist before Translate, which writes into the info label.
			InitializeComponent();

			// Hinzufï¿½gen der Directory, die in die Hilfefunktionalitï¿½t passen soll.
			m_oDevice.AddHelpSupport(this);

			// Hinzufï¿½gen der Eventhandler bezï¿½glich Sprachï¿½ndernder 
			m_oDevice.Translation_Host.LanguageChanged += new EventHandler(this.OnLanguageChanged);
			// Fills the label right away, so the text from the designer is never the one shown
			// once the control is built.
			this.Translate();
		}



		/// -----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Cleanup of used resources.
		/// </summary>
		/// -----------------------------------------------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ((m_oDevice != null) && (m_oDevice.Translation_Host != null))
					m_oDevice.Translation_Host.LanguageChanged -= new EventHandler(this.OnLanguageChanged);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region from IDevice_RecordCtrl

		public event EventHandler SelectedIndexChanged;



		public event EventHandler TabPageSelected;



		public event EventHandler TabPageDeSelected;



		public void LoadPreferences(string strFamilyPath)
		{
		}



		public void SavePreferences(string strFamilyPath)
		{
		}



		public void DisplayUpdateControls()
		{
			// Passing false shows the device data in the control; the true branch of the worker
			// does nothing.
			this.UpdateData(false);

			// Listeners are told only after the label is refreshed, so they see the new text.
			if (DisplayUpdate != null) DisplayUpdate(this, null);
		}



		public event EventHandler DisplayUpdate;



		public int DisplayStyle
		{
			get
			{
				return m_iDisplay_Style;
			}
			set
			{
				m_iDisplay_Style = value;
			}
		}



		public double DisplayPreferredAspectRatio
		{
			get
			{
				// A fixed 4:3 ratio, about 1.333, whatever DisplayStyle holds.
				return (double)4.0 / (double)3.0;
			}
		}


		public bool IsUsed()
		{
			return true; // value indicates that the device pluginm needs an active recorder
		}
		#endregion


		protected delegate void UpdateDataInvoker(bool saveandvalidate);



		public virtual void UpdateData(bool saveandvalidate)
		{
			// The label may only be touched on the UI thread, so calls from other threads are
			// marshalled with a blocking Invoke.
			if (this.InvokeRequired)
			{
				UpdateDataInvoker DelUpdDat = new UpdateDataInvoker(UpdateData_Worker);
				this.Invoke(DelUpdDat, new object[] {saveandvalidate});
			}
			else
			{
				this.UpdateData_Worker(saveandvalidate);
			}
		}



		protected void UpdateData_Worker(bool saveandvalidate)
		{
			if ( saveandvalidate ) // true => read all entries from control and save the data in the device class
			{
			}
			else // false => read all data from the device class and display it in the control items
			{
				// The device name goes into placeholder {0} of the translated text, so a
				// translation must keep that placeholder.
				if (m_oDevice != null)
				{
					String strInfoText = String.Format(m_oDevice.Translate("Device_RecordCtrl.m_oLblInfo", "Symbolischer Ablauf der gesteuerten Aufnahme. Einstellungen der Aufnahmesteuerung ('Record Function') siehe Register '{0}' "), m_oDevice.DeviceName); 
					m_oLblInfo.Text = strInfoText; 
				}
			}
			// Repaints at once, so the new label text shows even while the UI thread stays busy.
			Update();
		}



		/// -----------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// This method is used to query device specific information that is not covered by any other method. (virtual from IDevice_RecordCtrl)
		/// This can ne used to enable device specific user interaction.
		/// </summary>
		/// -----------------------------------------------------------------------------------------------------------------
		public object InterfaceFunction(int iFunctionIndex,  object oFunctionData)
		{
			return null;
		}



		public event EventHandler Device_RecordCtrl_EventHandler;



		public void OnDisplayRecordData(System.Object sender, DisplayDataEventArgs e)
		{
		}



		public void OnDisplayLiveData(System.Object sender, DisplayDataEventArgs e)
		{
		}



		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_RecordCtrl));
			this.m_oPBControlImage = new System.Windows.Forms.PictureBox();
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oPBControlImage
			// 
			this.m_oPBControlImage.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.m_oPBControlImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPBControlImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPBControlImage.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBControlImage.Image")));
			this.m_oPBControlImage.Location = new System.Drawing.Point(0, 0);
			this.m_oPBControlImage.Name = "m_oPBControlImage";
			this.m_oPBControlImage.Size = new System.Drawing.Size(512, 152);
			this.m_oPBControlImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.m_oPBControlImage.TabIndex = 14;
			this.m_oPBControlImage.TabStop = false;
			// 
			// m_oLblInfo
			// 
			this.m_oLblInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oLblInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oLblInfo.Location = new System.Drawing.Point(0, 152);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(512, 40);
			this.m_oLblInfo.TabIndex = 15;
			this.m_oLblInfo.Text = "Symbolischer Ablauf der gesteuerten Aufnahme. Einstellungen der Aufnahmesteuerung" +
(" (\"Record Function\") siehe Register \"Kamera Name\"");
			this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_RecordCtrl
			// 

			this.Controls.Add(this.m_oPBControlImage);
			this.Controls.Add(this.m_oLblInfo);
			this.Name = "Device_RecordCtrl";
			this.Size = new System.Drawing.Size(512, 192);
			this.ResumeLayout(false);

		}



		/// <summary>
		/// Raised by the device's translation host; it rebuilds the label in the new language.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}



		protected void Translate()
		{
			this.DisplayUpdateControls();
		}



		
	}
}
