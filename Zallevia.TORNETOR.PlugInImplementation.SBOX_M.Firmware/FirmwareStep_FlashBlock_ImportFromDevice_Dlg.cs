/*
 * A modal form for picking the block to import and entering a length, with a checkbox that is
 * ticked by default. The combo box, checkbox and length box are public, so they can be filled
 * before the form is shown and read after it closes. OK and Cancel each carry a DialogResult and
 * also close the form from their click handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	public class FirmwareStep_FlashBlock_ImportFromDevice_Dlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// The list is DropDownList style, so only items already in it can be chosen. The form
		/// never adds items itself.
		/// </summary>
		public System.Windows.Forms.ComboBox m_oCmbBImportBlock;
		private System.Windows.Forms.Label m_oLblImportBlock;
		private System.Windows.Forms.Label m_LblLenght;
		public System.Windows.Forms.CheckBox m_ChbBUpdateMembers;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		/// <summary>
		/// Holds plain text; this form neither parses nor checks the length.
		/// </summary>
		public System.Windows.Forms.TextBox m_oTbLenght;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FirmwareStep_FlashBlock_ImportFromDevice_Dlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_oCmbBImportBlock = new System.Windows.Forms.ComboBox();
			this.m_oLblImportBlock = new System.Windows.Forms.Label();
			this.m_LblLenght = new System.Windows.Forms.Label();
			this.m_oTbLenght = new System.Windows.Forms.TextBox();
			this.m_ChbBUpdateMembers = new System.Windows.Forms.CheckBox();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_oCmbBImportBlock
			// 
			this.m_oCmbBImportBlock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCmbBImportBlock.Location = new System.Drawing.Point(144, 24);
			this.m_oCmbBImportBlock.Name = "m_oCmbBImportBlock";
			this.m_oCmbBImportBlock.Size = new System.Drawing.Size(200, 21);
			this.m_oCmbBImportBlock.TabIndex = 1;
			// 
			// m_oLblImportBlock
			// 
			this.m_oLblImportBlock.Location = new System.Drawing.Point(8, 24);
			this.m_oLblImportBlock.Name = "m_oLblImportBlock";
			this.m_oLblImportBlock.Size = new System.Drawing.Size(120, 24);
			this.m_oLblImportBlock.TabIndex = 0;
			this.m_oLblImportBlock.Text = "Import from Block";
			// 
			// m_LblLenght
			// 
			this.m_LblLenght.Location = new System.Drawing.Point(8, 64);
			this.m_LblLenght.Name = "m_LblLenght";
			this.m_LblLenght.Size = new System.Drawing.Size(120, 24);
			this.m_LblLenght.TabIndex = 2;
			this.m_LblLenght.Text = "Length";
			// 
			// m_oTbLenght
			// 
			this.m_oTbLenght.Location = new System.Drawing.Point(144, 64);
			this.m_oTbLenght.Name = "m_oTbLenght";
			this.m_oTbLenght.Size = new System.Drawing.Size(200, 20);
			this.m_oTbLenght.TabIndex = 3;
			this.m_oTbLenght.Text = "";
			// 
			// m_ChbBUpdateMembers
			// 
			this.m_ChbBUpdateMembers.Checked = true;
			this.m_ChbBUpdateMembers.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_ChbBUpdateMembers.Location = new System.Drawing.Point(8, 104);
			this.m_ChbBUpdateMembers.Name = "m_ChbBUpdateMembers";
			this.m_ChbBUpdateMembers.Size = new System.Drawing.Size(336, 24);
			this.m_ChbBUpdateMembers.TabIndex = 4;
			this.m_ChbBUpdateMembers.Text = "Adjust Settings of Flashblock Spec. to this Block";
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(32, 152);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(120, 24);
			this.m_oBtnOKClose.TabIndex = 5;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.Location = new System.Drawing.Point(192, 152);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(120, 24);
			this.m_oBtnCancel.TabIndex = 6;
			this.m_oBtnCancel.Text = "Cancel";
			this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
			// 
			// FirmwareStep_FlashBlock_ImportFromDevice_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(360, 197);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_ChbBUpdateMembers);
			this.Controls.Add(this.m_oTbLenght);
			this.Controls.Add(this.m_LblLenght);
			this.Controls.Add(this.m_oLblImportBlock);
			this.Controls.Add(this.m_oCmbBImportBlock);
			this.Controls.Add(this.m_oBtnCancel);
			this.Name = "FirmwareStep_FlashBlock_ImportFromDevice_Dlg";
			this.ShowInTaskbar = false;
			this.Text = "FirmwareStep_FlashBlock_ImportFromDevice_Dlg";
			this.ResumeLayout(false);

		}
		#endregion

		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Close runs after the button has set DialogResult to OK, so the form reports OK when it
		/// closes.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

	}
}
