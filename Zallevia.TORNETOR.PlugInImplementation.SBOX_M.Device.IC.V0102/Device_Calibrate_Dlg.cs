/*
 * A modal dialog lets the user start and stop a calibration run on a Device_Device and shows the
 * maximum record duration it finds, in milliseconds. The calibrate button toggles between
 * StartCalibrate, which sends SendCalibrateCommand(1), and StopCalibrate, which sends
 * SendCalibrateCommand(0). m_bCalibrationInProgress decides which of the two the next click calls.
 * After an accepted stop, RequestRecordStatus sets CalibrationSuccessfull and
 * RecordStatus_RecordDuration_Max fills the result label. Closing the dialog during a run stops
 * the run first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// Summary description for Device_Calibrate_Dlg.
	/// </summary>
	public class Device_Calibrate_Dlg : System.Windows.Forms.Form
	{
		public string m_strDeviceName;

		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Label m_oLblDeviceName;
		private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
        private System.Windows.Forms.Button m_oBtnCalibrate;
		private System.Windows.Forms.Label m_oLblCalibrationResult_Title;
		private System.Windows.Forms.Label m_oLblCalibrationResult;
		private System.Windows.Forms.Panel m_oPnlTop;

		Device_Device m_oDevice = null;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only StopCalibrate sets this, and only to true, so one successful stop keeps it true for
		/// the rest of the dialog's life.
		/// </summary>
		private bool m_bCalibrationSuccessfull = false;
		/// <summary>
		/// Becomes true only after the device accepts a start command. It becomes false after an
		/// accepted stop or after any exception in either command.
		/// </summary>
		private bool m_bCalibrationInProgress  = false;

		/// <summary>
		/// The null check runs first because Translate, AddHelpSupport and Dispose all reach the
		/// device through Device. Translate must follow InitializeComponent because it overwrites
		/// the texts the designer sets.
		/// </summary>
		public Device_Calibrate_Dlg( Device_Device oDevice )
		{
			if( oDevice == null)  throw new ArgumentNullException ( "Device_Device oDevice", "Device_Calibrate_Dlg(): Contructor was called with null reference");

			m_oDevice = oDevice;

			InitializeComponent();

			Device.AddHelpSupport( this );
			Translate();
		}

        protected override void Dispose(bool disposing)
        {
            // If Device does not implement IHelp_Host_V0102, the help support is not removed; a
            // trace line is written and disposal carries on.
            IHelp_Host_V0102 itfHelpHost = Device as IHelp_Host_V0102;

            if (null != itfHelpHost)
            {
                itfHelpHost.RemoveHelpSupport(this);
            }
            else
            {
                Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Vom Windows Form Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_Calibrate_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oBtnCalibrate = new System.Windows.Forms.Button();
			this.m_oPnlTop = new System.Windows.Forms.Panel();
			this.m_oLblDeviceName = new System.Windows.Forms.Label();
			this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
			this.m_oLblCalibrationResult_Title = new System.Windows.Forms.Label();
			this.m_oLblCalibrationResult = new System.Windows.Forms.Label();
			this.m_oPnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(128, 232);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 0;
			this.m_oBtnOKClose.Text = "Schliessen";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 24);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(360, 120);
			this.m_oTbInfo.TabIndex = 2;
			this.m_oTbInfo.Text = "Wird die Ermittlung der maximalen Aufnahmedauer gestartet, so zeichnet das Gerät " +
				"Bilder auf unter Verwendung der eingestellten Parameter. Aus diesen Bildern ermi" +
				"ttelt das Gerät das Bild mit dem größten Speicherbedarf, um daraus die ungefähre" +
				" maximale Aufnahmedauer zu bestimmen, die bis zur nächsten Kalibrierung als Grenze" +
				" verwendet wird. Bei der Kalibrierung sollte dem Gerät wenn möglich diesselbe Sze" +
				"ne vorgeführt werden, die auch später aufgenommen werden soll.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnCalibrate
			// 
			this.m_oBtnCalibrate.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCalibrate.Location = new System.Drawing.Point(8, 152);
			this.m_oBtnCalibrate.Name = "m_oBtnCalibrate";
			this.m_oBtnCalibrate.Size = new System.Drawing.Size(336, 24);
			this.m_oBtnCalibrate.TabIndex = 3;
			this.m_oBtnCalibrate.Text = "Ermittlung starten";
			this.m_oBtnCalibrate.Click += new System.EventHandler(this.m_oBtnCalibrate_Click);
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
			this.m_oPnlTop.Size = new System.Drawing.Size(360, 24);
			this.m_oPnlTop.TabIndex = 1;
			// 
			// m_oLblDeviceName
			// 
			this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.749999F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
			this.m_oLblDeviceName.Name = "m_oLblDeviceName";
			this.m_oLblDeviceName.Size = new System.Drawing.Size(336, 20);
			this.m_oLblDeviceName.TabIndex = 0;
			this.m_oLblDeviceName.Text = "Name";
			this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oPBoxDeviceCtrl
			// 
			this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
			this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
			this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
			this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
			this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_oPBoxDeviceCtrl.TabIndex = 3;
			this.m_oPBoxDeviceCtrl.TabStop = false;
			// 
			// m_oLblCalibrationResult_Title
			// 
			this.m_oLblCalibrationResult_Title.Location = new System.Drawing.Point(8, 184);
			this.m_oLblCalibrationResult_Title.Name = "m_oLblCalibrationResult_Title";
			this.m_oLblCalibrationResult_Title.Size = new System.Drawing.Size(224, 24);
			this.m_oLblCalibrationResult_Title.TabIndex = 4;
			this.m_oLblCalibrationResult_Title.Text = "Ermittelte maximale Aufnahmedauer [ms]:";
			this.m_oLblCalibrationResult_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblCalibrationResult
			// 
			this.m_oLblCalibrationResult.Location = new System.Drawing.Point(280, 184);
			this.m_oLblCalibrationResult.Name = "m_oLblCalibrationResult";
			this.m_oLblCalibrationResult.Size = new System.Drawing.Size(72, 24);
			this.m_oLblCalibrationResult.TabIndex = 5;
			this.m_oLblCalibrationResult.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_Calibrate_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(360, 261);
			this.Controls.Add(this.m_oLblCalibrationResult);
			this.Controls.Add(this.m_oLblCalibrationResult_Title);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCalibrate);
			this.Controls.Add(this.m_oPnlTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_Calibrate_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Maximalwerte der Aufnahmedauer ermitteln";
			this.Load += new System.EventHandler(this.Device_Calibrate_Dlg_Load);
			this.m_oPnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

#region	Properties
	public Device_Device Device {
		get	{
			return m_oDevice;
		}
	}
#endregion

#region Utilities
	/// <summary>
	/// Each call passes a key and a German default text. The start key here is the same one
	/// StopCalibrate uses to restore the button text.
	/// </summary>
	protected void Translate() {
		if (Device != null) {
			Text					= Device.Translate( "Device_Calibrate_Dlg.Title"                      , "Kalibrierung der Aufnahmedauer" );
			m_oTbInfo.Text			= Device.Translate( "Device_Calibrate_Dlg.m_oTbInfo"                  , "Wird die Kalibrierung der maximalen Aufnahmedauer gestartet,&#13so zeichnet das Gerät Bilder auf unter Verwendung der eingestellten Parameter.&#13Aus diesen Bildern ermittelt das Gerät das Bild mit dem größten Speicherbedarf,&#13um daraus die ungefähre maximale Aufnahmedauer zu bestimmen,&#13;die bis zur nächsten Kalibrierung als Grenze verwendet wird.&#13;&#13;Bei der Kalibrierung sollte dem Gerät wenn möglich diesselbe Szene vorgeführt werden, die auch später aufgenommen werden soll." );
            m_oBtnCalibrate.Text	= Device.Translate( "Device_Calibrate_Dlg.m_oBtnCalibrate_Start"      , "Kalibrierung starten"	);
            m_oLblCalibrationResult_Title.Text = Device.Translate( "Device_Calibrate_Dlg.m_oLblCalibrationResult_Title" , "Ermittelte maximale Aufnahmedauer [ms]:" );
            m_oBtnOKClose.Text			= Device.Translate( "DialogTitle.Close"                               , "Schliessen" );
		}
	}

	private void m_oBtnOKClose_Click(object sender, System.EventArgs e)	{
		bool bResult = true;

		if(bResult) {
			// DialogResult is set before Close so the caller of ShowDialog receives OK.
			DialogResult = DialogResult.OK;
			Close();
		}
	}

	protected override void OnClosing(CancelEventArgs e) {
		// OnClosing runs on every close path, including the close button, so a running calibration
		// is always sent the stop command.
		if (m_bCalibrationInProgress) StopCalibrate();
		base.OnClosing(e);
	}
#endregion

	public bool CalibrationSuccessfull {
		get	{
			return m_bCalibrationSuccessfull;
		}
	}

	private void m_oBtnCalibrate_Click(object sender, System.EventArgs e) {
		if  (!m_bCalibrationInProgress) StartCalibrate();
		else							 StopCalibrate();
	}

	private void StartCalibrate() {
		try	{
			// If the command returns false, nothing changes: the button keeps its start text and
			// the next click tries to start again.
			if(m_oDevice.SendCalibrateCommand(1)==true) {
			   m_oBtnCalibrate.Text			= Device.Translate( "Device_Calibrate_Dlg.m_oBtnCalibrate_Stop"      , "Kalibrierung beenden"	);
			   m_bCalibrationInProgress		=true;
			}
		}
		catch(Exception ex) {
			Trace.WriteLine(ex.ToString());
			m_bCalibrationInProgress=false;
			MessageBox.Show(Device.Translate( "Device_Calibrate_Dlg.Error1", "Kalibrierung schlug fehl ! Wird vom Gerät nicht unterstützt" ), Device.Translate( "DialogTitle.Error", "Fehler" ), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void StopCalibrate() {
		try {
			// If the stop command returns false, the flag stays true, so the next click retries
			// the stop.
			if(m_oDevice.SendCalibrateCommand(0)==true) {
				m_bCalibrationInProgress=false;
				m_oBtnCalibrate.Text	= Device.Translate( "Device_Calibrate_Dlg.m_oBtnCalibrate_Start"  , "Kalibrierung starten"	);
				if(m_oDevice.RequestRecordStatus()==true) m_bCalibrationSuccessfull=true;
				// This line runs even when RequestRecordStatus returns false. A maximum of 1.5 s,
				// for example, shows as "1500".
				m_oLblCalibrationResult.Text=m_oDevice.RecordStatus_RecordDuration_Max.TotalMilliseconds.ToString();
			}
		}
		catch(Exception ex) {
			Trace.WriteLine(ex.ToString());
			// Clearing the flag means the next click sends a start command instead of retrying the
			// stop.
			m_bCalibrationInProgress=false;
			MessageBox.Show(Device.Translate( "Device_Calibrate_Dlg.Error1", "Kalibrierung schlug fehl ! Wird vom Gerät nicht unterstützt" ), Device.Translate( "DialogTitle.Error", "Fehler" ), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}

	private void Device_Calibrate_Dlg_Load(object sender, System.EventArgs e) {
		// The device name is filled in on Load, not in the constructor.
		m_oLblDeviceName.Text		= m_oDevice.GetDisplayName();
	}
	} // end of public class Device_Calibrate_Dlg
} // end of namespace
