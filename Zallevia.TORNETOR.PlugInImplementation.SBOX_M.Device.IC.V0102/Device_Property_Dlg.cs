/*
 * Shows a dialog that wraps a device's property control for one Device_Device. The constructor
 * stores the device, registers the dialog for help support and translates the title and button.
 * The Load handler then fills the center panel with a Device_PropertyCtrl in dialog mode and sizes
 * the window around it. The close button returns OK, and Dispose unregisters help support from the
 * device.
 */
#region NameSpaces 

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Diagnostics;
using System.Resources;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;


#endregion

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	#region Device_Property_Dlg
	public class Device_Property_Dlg : System.Windows.Forms.Form
	{

		#region Construction and Termination

		public Device_Property_Dlg (Device_Device oDevice)
		{
			// Every later step reads the device, so a null device is refused here before any
			// control is built.
			if( oDevice == null )
				throw new System.ArgumentNullException ("Device_Device oDevice", "Device_Property_Dlg(): Contructor was called with null reference");
			m_oDevice = oDevice;
				
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // add this help_requestor to device collection
            Device.AddHelpSupport( this );
            // Runs after InitializeComponent because it overwrites the text of controls created
            // there; the untranslated German strings stay as fallbacks.
            Translate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // remove this help_requestor from device collection
            IHelp_Host_V0102 oHost = Device as IHelp_Host_V0102;
            // Device is only unregistered when it implements IHelp_Host_V0102; otherwise the
            // failure is only traced and disposal goes on.
            if(oHost != null)
                oHost.RemoveHelpSupport(this);
            else System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " +ToString());


			// Help unregistration above runs whether Dispose is called explicitly or from the
			// finalizer, but managed components are released only when disposing is true.
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_Property_Dlg));
			m_oBtnOKClose = new System.Windows.Forms.Button();
			m_oPnlTop = new System.Windows.Forms.Panel();
			m_oLblDeviceName = new System.Windows.Forms.Label();
			m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			m_oPnlPropertyCtrlHolder = new System.Windows.Forms.Panel();
			m_oPnlBottom = new System.Windows.Forms.Panel();
			m_oPnlTop.SuspendLayout();
			m_oPnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			m_oBtnOKClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			m_oBtnOKClose.Location = new System.Drawing.Point(384, 8);
			m_oBtnOKClose.Name = "m_oBtnOKClose";
			m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			m_oBtnOKClose.TabIndex = 0;
			m_oBtnOKClose.Text = "Schliessen";
			m_oBtnOKClose.Click += new System.EventHandler(m_oBtnOKClose_Click);
			// 
			// m_oPnlTop
			// 
			m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
			m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			m_oPnlTop.Controls.Add(m_oLblDeviceName);
			m_oPnlTop.Controls.Add(m_oPBoxDeviceCtrl);
			m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			m_oPnlTop.Location = new System.Drawing.Point(0, 0);
			m_oPnlTop.Name = "m_oPnlTop";
			m_oPnlTop.Size = new System.Drawing.Size(512, 24);
			m_oPnlTop.TabIndex = 1;
			// 
			// m_oLblDeviceName
			// 
			m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			m_oLblDeviceName.Name = "m_oLblDeviceName";
			m_oLblDeviceName.Size = new System.Drawing.Size(488, 20);
			m_oLblDeviceName.TabIndex = 0;
			m_oLblDeviceName.Text = "Name";
			m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPBoxDeviceCtrl
			// 
			m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
			m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
			m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
			m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
			m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			m_oPBoxDeviceCtrl.TabIndex = 3;
			m_oPBoxDeviceCtrl.TabStop = false;
			// 
			// m_oPnlPropertyCtrlHolder
			// 
			m_oPnlPropertyCtrlHolder.AutoScroll = true;
			m_oPnlPropertyCtrlHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			m_oPnlPropertyCtrlHolder.Location = new System.Drawing.Point(0, 24);
			m_oPnlPropertyCtrlHolder.Name = "m_oPnlPropertyCtrlHolder";
			m_oPnlPropertyCtrlHolder.Size = new System.Drawing.Size(512, 629);
			m_oPnlPropertyCtrlHolder.TabIndex = 2;
			// 
			// m_oPnlBottom
			// 
			m_oPnlBottom.Controls.Add(m_oBtnOKClose);
			m_oPnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			m_oPnlBottom.Location = new System.Drawing.Point(0, 653);
			m_oPnlBottom.Name = "m_oPnlBottom";
			m_oPnlBottom.Size = new System.Drawing.Size(512, 40);
			m_oPnlBottom.TabIndex = 3;
			// 
			// Device_Property_Dlg
			// 
			AcceptButton = m_oBtnOKClose;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(512, 693);
			Controls.Add(m_oPnlPropertyCtrlHolder);
			Controls.Add(m_oPnlBottom);
			Controls.Add(m_oPnlTop);
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			Name = "Device_Property_Dlg";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Einstellungen des Geräts bei der Aufnahme";
			Load += new System.EventHandler(Device_Property_Dlg_Load);
			m_oPnlTop.ResumeLayout(false);
			m_oPnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion


		#region public properties

		/// <summary>
		/// Read-only access to the device passed to the constructor; help registration, translation
		/// and the property control all use it.
		/// </summary>
		public Device_Device Device
		{
			get
			{
				return m_oDevice;
			}
		}

		#endregion



		#region protected - helper funktions 

		protected void Translate ()
		{
			if (this.Device != null)
			{
				this.Text     = this.Device.Translate("Device_Property_Dlg.Title", "Einstellungen des Geräts bei der Aufnahme");
				
                m_oBtnOKClose.Text = this.Device.Translate("DialogTitle.Close", "Schliessen");
			}
		}

		#endregion


		#region private event handlers

		/// <summary>
		/// Runs when the form first loads, so the property control is built after construction and
		/// translation rather than in the constructor.
		/// </summary>
		private void Device_Property_Dlg_Load(object sender, System.EventArgs e)
		{
			// set device name
			m_oLblDeviceName.Text = m_oDevice.GetDisplayName();

			// add propertyctrl to winow
			m_oDevice_PropertyCtrl = new Device_PropertyCtrl( this.Device );
			// Set before the control is added and docked, so the control is in dialog mode from
			// its first layout.
			m_oDevice_PropertyCtrl.DisplayPropertyDialogMode = true;
			m_oPnlPropertyCtrlHolder.Controls.Add( m_oDevice_PropertyCtrl );
			m_oDevice_PropertyCtrl.Parent	= m_oPnlPropertyCtrlHolder;
			// Docking fills the scrolling holder panel, so the control follows later resizes of
			// the dialog.
			m_oDevice_PropertyCtrl.Dock		= DockStyle.Fill;
			m_oDevice_PropertyCtrl.Show();

			// adjust window size
			this.Height					= m_oDevice_PropertyCtrl.Height + m_oPnlTop.Height + m_oPnlBottom.Height + 30;
			// The window is sized from the property control's size. With the designer panel
			// heights of 24 and 40, a 400x600 control gives a height of 600+24+40+30=694 and a
			// width of 430.
			this.Width					= m_oDevice_PropertyCtrl.Width  + 30;

		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{		
			// check whether the controls haven't an mistakes.
			bool bResult = true;

			// Always true, so the click sets OK and closes unconditionally.
			if (bResult)
			{
				// Callers of ShowDialog receive this OK result after Close.
				this.DialogResult = DialogResult.OK;
				// hide this window
				Close();
			}
		}
		#endregion



		#region private member

		public string					m_strDeviceName;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;

		/// <summary>
		/// Set once in the constructor and never null afterwards; every device call goes through
		/// this field or the Device property.
		/// </summary>
		private Device_Device			m_oDevice				= null;

		private System.Windows.Forms.Panel m_oPnlPropertyCtrlHolder;
		private System.Windows.Forms.Panel m_oPnlBottom;
		private System.Windows.Forms.Panel m_oPnlTop;
	
		/// <summary>
		/// Stays null until the Load handler creates it.
		/// </summary>
		private Device_PropertyCtrl		m_oDevice_PropertyCtrl	= null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		#endregion

	}
	#endregion // Device_Property_Dlg
}
