/*
 * Shows one device's acquisition-time settings in a read-only property control with a single close
 * button. The constructor rejects a null device, stores it, builds the designer layout, adds help
 * support and translates the title and button text. When the form loads, it fills in the device's
 * display name, docks a read-only property control into the scrolling middle panel and resizes the
 * form around it. Clicking the button closes the form with an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101
{
	//=========================================================================
	/// <summary>
	/// <c>Device_Property_Dlg</c> shows the settings of a device at acquisition time.
	/// The settings are shown read-only with a <see cref="Device_PropertyCtrl"/>.
	/// </summary>
	//=========================================================================
	public class Device_Property_Dlg : Form
	{
		#region Attribute
		/// <summary>
		/// device name of <c>Device_Property_Dlg</c>
		/// </summary>
		public string m_strDeviceName;
		/// <summary>
		/// Also set as the form's AcceptButton, so Enter closes the dialog just like a click.
		/// </summary>
		System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
		private System.Windows.Forms.Panel m_oPnlPropertyCtrlHolder;
		private System.Windows.Forms.Panel m_oPnlBottom;
		private System.Windows.Forms.Panel m_oPnlTop;
		/// <summary>
		/// Assigned once in the constructor and never null afterwards; the Device property and the
		/// load handler read it.
		/// </summary>
		Device_Device m_oDevice = null;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Not created by InitializeComponent; it is built in the load handler and then owned by
		/// the holder panel's Controls collection.
		/// </summary>
		Device_PropertyCtrl m_oDevice_PropertyCtrl = null;
		#endregion
		#region Dlg_Code
		
		#region Interface
		// ==================================================================================
		/// <summary>
		/// Creates a new object instance of <c>Device_Property_Dlg</c>.
		/// </summary>
		/// <param name="oDevice"> for which dialog has to be shown.</param>
		// ==================================================================================
		public Device_Property_Dlg(Device_Device oDevice) 
		{
			// Exceptions if something is wrong...
			if(oDevice == null)
				throw new ArgumentNullException("Device_Device oDevice", 
					"Device_Property_Dlg(): Contructor was called with null reference");
			// Must be stored before Translate runs, because Translate reads it through the Device
			// property.
			m_oDevice = oDevice;
			// Must come before Translate, which overwrites the title and button text that the
			// designer code sets here.
			InitializeComponent();
			// enable help support for this dialog box
			m_oDevice.AddHelpSupport(this);
			// Translate dialog box
			Translate();
		}
		// ==================================================================================
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"> true if managed resources should be disposed; otherwise, false.</param>
		// ==================================================================================
		protected override void Dispose( bool disposing )
		{
			// The property control is not in components; as a child control it is released through
			// base.Dispose.
			if( disposing )
				if (components != null) 
					components.Dispose();
			base.Dispose( disposing );
		}
		// ==================================================================================
		/// <summary>
		/// Required method for Designer support 
		/// do not modify the contents of this method with the code editor.
		/// </summary>
		// ==================================================================================
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_Property_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oPnlTop = new System.Windows.Forms.Panel();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			this.m_oPnlPropertyCtrlHolder = new System.Windows.Forms.Panel();
			this.m_oPnlBottom = new System.Windows.Forms.Panel();
			this.m_oPnlTop.SuspendLayout();
			this.m_oPnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(384, 8);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 0;
			this.m_oBtnOKClose.Text = "Schliessen";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oPnlTop
			// 
			this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
			this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
			this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
			this.m_oPnlTop.Name = "m_oPnlTop";
			this.m_oPnlTop.Size = new System.Drawing.Size(512, 24);
			this.m_oPnlTop.TabIndex = 1;
			this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(488, 20);
			this.m_oLblDeviceName.TabIndex = 0;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPBoxDeviceCtrl.Image = (System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image"));
			this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
			this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
			this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_oPBoxDeviceCtrl.TabIndex = 3;
			this.m_oPBoxDeviceCtrl.TabStop = false;
			this.m_oPnlPropertyCtrlHolder.AutoScroll = true;
			this.m_oPnlPropertyCtrlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oPnlPropertyCtrlHolder.Location = new System.Drawing.Point(0, 24);
			this.m_oPnlPropertyCtrlHolder.Name = "m_oPnlPropertyCtrlHolder";
			this.m_oPnlPropertyCtrlHolder.Size = new System.Drawing.Size(512, 629);
			this.m_oPnlPropertyCtrlHolder.TabIndex = 2;
			this.m_oPnlBottom.Controls.Add(this.m_oBtnOKClose);
			this.m_oPnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_oPnlBottom.Location = new System.Drawing.Point(0, 653);
			this.m_oPnlBottom.Name = "m_oPnlBottom";
			this.m_oPnlBottom.Size = new System.Drawing.Size(512, 40);
			this.m_oPnlBottom.TabIndex = 3;
			// 
			// Device_Property_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(512, 693);
			this.Controls.Add(this.m_oPnlPropertyCtrlHolder);
			this.Controls.Add(this.m_oPnlBottom);
			this.Controls.Add(this.m_oPnlTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_Property_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Einstellungen des Geräts bei der Aufnahme";
			this.Load += new System.EventHandler(this.Device_Property_Dlg_Load);
			this.m_oPnlTop.ResumeLayout(false);
			this.m_oPnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		// ==================================================================================
		/// <summary>
		/// Gets the device of that dialog box.
		/// </summary>
		// ==================================================================================
		public Device_Device Device
		{
			get
			{
				return m_oDevice;
			}
		}		
		// ==================================================================================
		/// <summary>
		/// Translate the dialog.
		/// </summary>
		// ==================================================================================		
		protected void Translate()
		{
			if(this.Device != null)
			{
				// The second argument repeats the German text that InitializeComponent assigns to
				// the same property.
				this.Text = this.Device.Translate("Device_Property_Dlg.Title", "Einstellungen des Geräts bei der Aufnahme");
				m_oBtnOKClose.Text = this.Device.Translate("DialogTitle.Close", "Schliessen");
				}
		}
		#endregion
		#region EventHandler
		/// <summary>
		/// Shows the properties of this device read-only and sizes the dialog to fit them.
		/// </summary>
		private void Device_Property_Dlg_Load(object sender, System.EventArgs e)
		{
			// Runs once, when the form is first shown, after the constructor has finished.
			m_oLblDeviceName.Text = m_oDevice.GetDisplayName();
			
			m_oDevice_PropertyCtrl			= new Device_PropertyCtrl(this.Device);
			// Set before the control is shown so the settings are displayed without editing.
			m_oDevice_PropertyCtrl.ReadOnlyMode = true;
			m_oPnlPropertyCtrlHolder.Controls.Add(m_oDevice_PropertyCtrl);
			m_oDevice_PropertyCtrl.Parent	= m_oPnlPropertyCtrlHolder;
			m_oDevice_PropertyCtrl.Dock		= DockStyle.Fill;
			m_oDevice_PropertyCtrl.Show();   

			// The 30 pixels are a margin for the frame; e.g. a control height of 600 with the
			// 24-pixel top panel and 40-pixel bottom panel gives 600 + 24 + 40 + 30 = 694.
			this.Height	= m_oDevice_PropertyCtrl.Height + this.m_oPnlTop.Height +this.m_oPnlBottom.Height + 30;
			// Only the control width and the same 30-pixel margin count here, because the top and
			// bottom panels span the full width; e.g. a width of 500 gives 530.
			this.Width	= m_oDevice_PropertyCtrl.Width + 30;
		}
		// ==================================================================================
		/// <summary>
		/// the closing is O.K.
		/// </summary>
		// ==================================================================================
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Any caller waiting on ShowDialog receives OK.
			DialogResult= DialogResult.OK;
			Close();
		}
		#endregion
		#endregion
	}
}
