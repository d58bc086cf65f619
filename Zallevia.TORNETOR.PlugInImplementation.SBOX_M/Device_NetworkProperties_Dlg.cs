/*
 * A modal dialog for viewing and editing one network name string. The caller sets NetworkName
 * before showing the form. Load copies that value into the text box, and only the OK click copies
 * the edited text back, so Cancel leaves the stored name unchanged. The plug-in module adds help
 * support at construction and removes it again on dispose.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Zusammenfassung für Device_NetworkProperties_Dlg.
	/// </summary>
	public class Device_NetworkProperties_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label m_oLblNetworkName;
		private System.Windows.Forms.TextBox m_oTbNetworkName;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oTbInfo;
		/// <summary>
		/// Holds the name between the caller and the text box; it starts empty, so Load shows ""
		/// instead of the designer placeholder "textBox1".
		/// </summary>
		string m_strNetworkName = "";
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private PlugInModule_SBOX_M m_oPlugInModule;

		public Device_NetworkProperties_Dlg(PlugInModule_SBOX_M oPlugInModule)
		{
			if (oPlugInModule == null)
				throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Device_NetworkProperties_Dlg(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;

			InitializeComponent();

			m_oPlugInModule.AddHelpSupport(this);

			Translate();
		}

		protected override void Dispose( bool disposing )
		{
			// Removes help support whether or not disposing is true, pairing the constructor's
			// AddHelpSupport.
			if ( m_oPlugInModule != null ) 
				m_oPlugInModule.RemoveHelpSupport(this);
			else
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkProperties_Dlg));
			this.m_oLblNetworkName = new System.Windows.Forms.Label();
			this.m_oTbNetworkName = new System.Windows.Forms.TextBox();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oLblNetworkName
			// 
			this.m_oLblNetworkName.Location = new System.Drawing.Point(8, 88);
			this.m_oLblNetworkName.Name = "m_oLblNetworkName";
			this.m_oLblNetworkName.Size = new System.Drawing.Size(128, 20);
			this.m_oLblNetworkName.TabIndex = 0;
			this.m_oLblNetworkName.Text = "Kamera-Netzwerkname";
			this.m_oLblNetworkName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbNetworkName
			// 
			this.m_oTbNetworkName.Location = new System.Drawing.Point(152, 88);
			this.m_oTbNetworkName.MaxLength = 64;
			this.m_oTbNetworkName.Name = "m_oTbNetworkName";
			this.m_oTbNetworkName.Size = new System.Drawing.Size(152, 20);
			this.m_oTbNetworkName.TabIndex = 1;
			this.m_oTbNetworkName.Text = "textBox1";
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(32, 128);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnOKClose.TabIndex = 2;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(160, 128);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnCancel.TabIndex = 3;
			this.m_oBtnCancel.Text = "Abbrechen";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(312, 64);
			this.m_oTbInfo.TabIndex = 4;
			this.m_oTbInfo.Text = "Die Netzwerkeigenschaften beziehen sich auf alle Geräte, die dem Kamera-Netzwerk" +
				" zugeordnet sind. Änderungen werden auf diese Geräte übertragen.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// Device_NetworkProperties_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(312, 165);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oTbNetworkName);
			this.Controls.Add(this.m_oLblNetworkName);
			this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			this.Name = "Device_NetworkProperties_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Netzwerkeigenschaften";
			this.Load += new System.EventHandler(this.Device_NetworkProperties_Dlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		protected void Translate()
		{
			if (m_oPlugInModule != null)
			{
			}
		}

		/// <summary>
		/// Attribute für Netzwerknamen.
		/// </summary>
		public string NetworkName
		{
			get { return m_strNetworkName; }
			set 
			{ 
				// Value must not be null, because Length is read directly; a 70-character name
				// keeps only its first 64 characters, matching the text box MaxLength.
				if (value.Length > 64) 
					value = value.Substring(0, 64);
				m_strNetworkName = value; 
			}
		}

		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// This is the only place where the user's edit reaches the stored name.
			m_strNetworkName = m_oTbNetworkName.Text;
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		private void Device_NetworkProperties_Dlg_Load(object sender, System.EventArgs e)
		{
			// Runs when the form loads, after the caller has set NetworkName, replacing the
			// placeholder text.
			m_oTbNetworkName.Text = m_strNetworkName;
		}
	}
}
