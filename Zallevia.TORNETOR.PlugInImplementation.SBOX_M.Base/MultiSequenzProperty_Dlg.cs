/*
 * Shows a dialog form in which the user views and edits the name and remark of a MultiSequenz. The
 * constructor stores the object, builds the controls, registers the form for help with the
 * object's plug-in module, and then translates the captions through that same module. On Load the
 * two text boxes are filled from the object. The OK click handler copies them back, while Cancel
 * closes through its DialogResult alone. Dispose deregisters help support only when the module
 * also offers the V0102 host interface.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	/// <summary>
	/// Summary description for MultiSequenzProperty_Dlg.
	/// </summary>
	public class MultiSequenzProperty_Dlg : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.TextBox m_oTbMultiSequenzName;
		private System.Windows.Forms.TextBox m_oTbMultiSequenzRemark;
		private System.Windows.Forms.Label m_oLblMultiSequenzName;
		private System.Windows.Forms.Label m_oLblMultiSequenzRemark;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		
		/// <summary>
		/// Set once in the constructor and never null after it. Load, the OK handler, Translate and
		/// Dispose all reach the module and the recording's fields through it.
		/// </summary>
		private MultiSequenz m_oMultiSequenz;

		/// <summary>
		/// Throws at once on null because every later step, including help registration and
		/// translation, reads the module through this recording.
		/// </summary>
		public MultiSequenzProperty_Dlg(MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz == null)
				throw new ArgumentNullException("MultiSequenz oMultiSequenz", "ODlg_MultiSequnz_Properties(): Contructor was called with null reference");

			m_oMultiSequenz = oMultiSequenz;
			// Controls must exist before help support and Translate touch them, so this call stays
			// ahead of both.
			InitializeComponent();

			((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IHelp_Provider) m_oMultiSequenz.PlugInModule).AddHelpSupport(this);
			
			// Runs last so that the translated captions replace the German designer texts set in
			// InitializeComponent.
			Translate();
		}
		protected override void Dispose( bool disposing )
		{
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 itfHelp_Host_V0102;
			// Help removal runs only when the module also offers the V0102 host interface;
			// otherwise the dialog just traces and stays registered.
			itfHelp_Host_V0102 = m_oMultiSequenz.PlugInModule as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
			if (itfHelp_Host_V0102 != null)
			{
				((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Provider_V0102) itfHelp_Host_V0102).RemoveHelpSupport(this);
			}
			else
			{
				Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
			// The help removal above runs on both the disposing and the finalizer path, while
			// components are released only when disposing.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the seven controls. Tab indexes 0 to 6 follow the top-to-bottom layout: info,
		/// name, remark, then OK and Cancel. AcceptButton and CancelButton map Enter to OK and
		/// Escape to Cancel. The DialogResult on each button closes the form with that result.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MultiSequenzProperty_Dlg));
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oTbMultiSequenzName = new System.Windows.Forms.TextBox();
			this.m_oLblMultiSequenzName = new System.Windows.Forms.Label();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oTbMultiSequenzRemark = new System.Windows.Forms.TextBox();
			this.m_oLblMultiSequenzRemark = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(360, 56);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Der Aufnahme können hier weitere Informationen und Eigenschaften zugeordnet werden" +
				".";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbMultiSequenzName
			// 
			this.m_oTbMultiSequenzName.Location = new System.Drawing.Point(128, 72);
			this.m_oTbMultiSequenzName.Name = "m_oTbMultiSequenzName";
			this.m_oTbMultiSequenzName.Size = new System.Drawing.Size(224, 20);
			this.m_oTbMultiSequenzName.TabIndex = 2;
			this.m_oTbMultiSequenzName.Text = "Name";
			// 
			// m_oLblMultiSequenzName
			// 
			this.m_oLblMultiSequenzName.Location = new System.Drawing.Point(8, 72);
			this.m_oLblMultiSequenzName.Name = "m_oLblMultiSequenzName";
			this.m_oLblMultiSequenzName.Size = new System.Drawing.Size(112, 24);
			this.m_oLblMultiSequenzName.TabIndex = 1;
			this.m_oLblMultiSequenzName.Text = "Name";
			this.m_oLblMultiSequenzName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(72, 192);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 5;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(192, 192);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnCancel.TabIndex = 6;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oTbMultiSequenzRemark
			// 
			this.m_oTbMultiSequenzRemark.Location = new System.Drawing.Point(128, 104);
			this.m_oTbMultiSequenzRemark.Multiline = true;
			this.m_oTbMultiSequenzRemark.Name = "m_oTbMultiSequenzRemark";
			this.m_oTbMultiSequenzRemark.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_oTbMultiSequenzRemark.Size = new System.Drawing.Size(224, 72);
			this.m_oTbMultiSequenzRemark.TabIndex = 4;
			this.m_oTbMultiSequenzRemark.Text = "Bemerkung";
			// 
			// m_oLblMultiSequenzRemark
			// 
			this.m_oLblMultiSequenzRemark.Location = new System.Drawing.Point(8, 104);
			this.m_oLblMultiSequenzRemark.Name = "m_oLblMultiSequenzRemark";
			this.m_oLblMultiSequenzRemark.Size = new System.Drawing.Size(112, 24);
			this.m_oLblMultiSequenzRemark.TabIndex = 3;
			this.m_oLblMultiSequenzRemark.Text = "Bemerkung";
			this.m_oLblMultiSequenzRemark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MultiSequenzProperty_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(360, 229);
			this.Controls.Add(this.m_oTbMultiSequenzRemark);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oTbMultiSequenzName);
			this.Controls.Add(this.m_oLblMultiSequenzName);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oLblMultiSequenzRemark);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MultiSequenzProperty_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Eigenschaften der Aufnahme";
			this.Load += new System.EventHandler(this.MultiSequenzProperty_Dlg_Load);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Returns the module of the stored recording. Translate casts this value to the
		/// translation interface for each caption.
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule
		{
			get
			{
				if (m_oMultiSequenz == null)
					return null;

				return m_oMultiSequenz.PlugInModule;
			}
		}
		/// <summary>
		/// Has the EventHandler signature so it can be attached to an event. Re-running Translate
		/// relabels a dialog that is already open.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}
		protected void Translate()
		{
			// When the module is null the German designer captions stay in place.
			if (m_oMultiSequenz.PlugInModule != null)
			{
				// Each key falls back to the German text given here when the provider has no
				// entry.
				this.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("MultiSequenzProperty_Dlg.Title", "Eigenschaften der Aufnahme");
				m_oTbInfo.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("MultiSequenzProperty_Dlg.m_oTbInfo", "Der Aufnahme können hier weitere Informationen und Eigenschaften zugeordnet werden.");
				m_oLblMultiSequenzName.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("MultiSequenzProperty_Dlg.m_oLblMultiSequenzName", "Name");
				m_oLblMultiSequenzRemark.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("MultiSequenzProperty_Dlg.m_oLblMultiSequenzRemark", "Bemerkung");
				// The button captions use shared DialogTitle keys rather than keys prefixed with
				// this dialog's name.
				m_oBtnOKClose.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITranslation_Provider) PlugInModule).Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}

		/// <summary>
		/// Fields are filled on Load, not in the constructor, so the designer placeholders never
		/// reach the user.
		/// </summary>
		private void MultiSequenzProperty_Dlg_Load(object sender, EventArgs e)
		{
			m_oTbMultiSequenzName.Text = m_oMultiSequenz.MultiSequenzName;
			m_oTbMultiSequenzRemark.Text = m_oMultiSequenz.MultiSequenzRemark;
		}

		/// <summary>
		/// Values are written back only on OK; Cancel leaves the recording untouched.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, EventArgs e)
		{
			// No check is made here: an empty or unchanged box is written back as it stands.
			m_oMultiSequenz.MultiSequenzName = m_oTbMultiSequenzName.Text;
			m_oMultiSequenz.MultiSequenzRemark = m_oTbMultiSequenzRemark.Text; 
		}
	}
}
