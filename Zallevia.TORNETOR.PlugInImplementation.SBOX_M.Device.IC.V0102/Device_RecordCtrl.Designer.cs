#pragma warning disable 1591

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    partial class Device_RecordCtrl
    {
		#region Component-Designer ScreenFunctions
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_oLblInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oLblInfo
			// 
			this.m_oLblInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oLblInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oLblInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oLblInfo.Name = "m_oLblInfo";
			this.m_oLblInfo.Size = new System.Drawing.Size(512, 40);
			this.m_oLblInfo.TabIndex = 15;
			this.m_oLblInfo.Text = "Einstellungen der Aufnahmesteuerung (\"Record Function\") siehe Register \"Kamera Nam" +
				"e\"";
			this.m_oLblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_RecordCtrl
			// 
			this.Controls.Add(this.m_oLblInfo);
			this.Name = "Device_RecordCtrl";
			this.Size = new System.Drawing.Size(512, 192);
			this.ResumeLayout(false);
		}
        #endregion

        private System.Windows.Forms.Label m_oLblInfo;
    }
}
#pragma warning restore 1591
