/*
 * A modal dialog that edits one FlashBlockCopyArgument in place. When it loads, it shows the
 * source position, the length and the target position as 8-digit hex. On OK it parses each box as
 * hex and stores each value that parses. It closes only when all three parse and shows a message
 * for each one that fails.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	/// <summary>
	/// Dialog for editing a flash block copy argument.
	/// </summary>
    public class FlashBlockCopyArgument_Dlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Button m_oBtnOKClose;
        private System.Windows.Forms.Label m_oLblCopyFrom;
        private System.Windows.Forms.TextBox m_oTbCopyFrom;
        private System.Windows.Forms.Label m_oLblLength;
        private System.Windows.Forms.TextBox m_oTbLength;
        private System.Windows.Forms.Label m_oLblCopyTo;
        private System.Windows.Forms.TextBox m_oTbCopyTo;
        private FlashBlockCopyArgument m_oFlashBlockCopyArgument = null;

        /// <summary>
        /// Rejects null because both the load handler and the OK handler dereference the argument.
        /// </summary>
        public FlashBlockCopyArgument_Dlg(FlashBlockCopyArgument oFlashBlockCopyArgument)
        {
            if (oFlashBlockCopyArgument == null)
            {
                throw new ArgumentNullException("oFlashBlockCopyArgument");
            }
            m_oFlashBlockCopyArgument = oFlashBlockCopyArgument;
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components only on an explicit dispose, then lets the base form
            // free its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oLblCopyFrom = new System.Windows.Forms.Label();
            this.m_oTbCopyFrom = new System.Windows.Forms.TextBox();
            this.m_oLblLength = new System.Windows.Forms.Label();
            this.m_oTbLength = new System.Windows.Forms.TextBox();
            this.m_oLblCopyTo = new System.Windows.Forms.Label();
            this.m_oTbCopyTo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.Location = new System.Drawing.Point(176, 128);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 6;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oLblCopyFrom
            // 
            this.m_oLblCopyFrom.Location = new System.Drawing.Point(16, 24);
            this.m_oLblCopyFrom.Name = "m_oLblCopyFrom";
            this.m_oLblCopyFrom.Size = new System.Drawing.Size(104, 20);
            this.m_oLblCopyFrom.TabIndex = 0;
            this.m_oLblCopyFrom.Text = "Copy From Position";
            this.m_oLblCopyFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbCopyFrom
            // 
            this.m_oTbCopyFrom.Location = new System.Drawing.Point(128, 24);
            this.m_oTbCopyFrom.Name = "m_oTbCopyFrom";
            this.m_oTbCopyFrom.Size = new System.Drawing.Size(160, 20);
            this.m_oTbCopyFrom.TabIndex = 1;
            this.m_oTbCopyFrom.Text = "textBox1";
            // 
            // m_oLblLength
            // 
            this.m_oLblLength.Location = new System.Drawing.Point(16, 56);
            this.m_oLblLength.Name = "m_oLblLength";
            this.m_oLblLength.Size = new System.Drawing.Size(104, 20);
            this.m_oLblLength.TabIndex = 2;
            this.m_oLblLength.Text = "Length";
            this.m_oLblLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbLength
            // 
            this.m_oTbLength.Location = new System.Drawing.Point(128, 56);
            this.m_oTbLength.Name = "m_oTbLength";
            this.m_oTbLength.Size = new System.Drawing.Size(160, 20);
            this.m_oTbLength.TabIndex = 3;
            this.m_oTbLength.Text = "textBox1";
            // 
            // m_oLblCopyTo
            // 
            this.m_oLblCopyTo.Location = new System.Drawing.Point(16, 88);
            this.m_oLblCopyTo.Name = "m_oLblCopyTo";
            this.m_oLblCopyTo.Size = new System.Drawing.Size(104, 20);
            this.m_oLblCopyTo.TabIndex = 4;
            this.m_oLblCopyTo.Text = "Copy To Position";
            this.m_oLblCopyTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbCopyTo
            // 
            this.m_oTbCopyTo.Location = new System.Drawing.Point(128, 88);
            this.m_oTbCopyTo.Name = "m_oTbCopyTo";
            this.m_oTbCopyTo.Size = new System.Drawing.Size(160, 20);
            this.m_oTbCopyTo.TabIndex = 5;
            this.m_oTbCopyTo.Text = "";
            // 
            // FlashBlockCopyArgument_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 165);
            this.Controls.Add(this.m_oTbCopyFrom);
            this.Controls.Add(this.m_oLblCopyFrom);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oLblLength);
            this.Controls.Add(this.m_oTbLength);
            this.Controls.Add(this.m_oLblCopyTo);
            this.Controls.Add(this.m_oTbCopyTo);
            this.ShowInTaskbar = false;
            this.Name = "FlashBlockCopyArgument_Dlg";
            this.Text = "Flash Block Copy Argument";
            this.Load += new System.EventHandler(this.FlashBlockCopyArgument_Dlg_Load);
            this.ResumeLayout(false);

        }
        #endregion
 
        /// <summary>
        /// Replaces the designer placeholder texts with the argument's current values, in the same
        /// "0x" hex format that the OK handler accepts.
        /// </summary>
        private void FlashBlockCopyArgument_Dlg_Load(object sender, System.EventArgs e)
        {
            m_oTbCopyFrom.Text = string.Format("0x{0:X8}", m_oFlashBlockCopyArgument.StartAddress_From);
            m_oTbLength.Text = string.Format("0x{0:X8}",   m_oFlashBlockCopyArgument.Length);
            m_oTbCopyTo.Text = string.Format("0x{0:X8}",   m_oFlashBlockCopyArgument.StartAddress_To);
        }
 
        /// <summary>
        /// Each box is parsed and stored independently, so a valid box updates the argument even
        /// when another box fails and the dialog stays open. Every lowercase "0x" is removed before
        /// parsing, so "0x1A" becomes "1A", which is 26. An uppercase "0X" is not removed, and
        /// parsing it fails.
        /// </summary>
        private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
        {
            bool bOKClose = true;
            string strText =  m_oTbCopyFrom.Text;
            strText = strText.Replace("0x", "");
            try
            {
                m_oFlashBlockCopyArgument.StartAddress_From = UInt32.Parse(strText, NumberStyles.HexNumber);
            }
            catch
            {
                MessageBox.Show("Copy From Address not in correct number format, use hex");
                bOKClose = false;
            }
            strText =  m_oTbLength.Text;
            strText = strText.Replace("0x", "");
            try
            {
                m_oFlashBlockCopyArgument.Length = UInt32.Parse(strText, NumberStyles.HexNumber);
            }
            catch
            {
                MessageBox.Show("Length not in correct number format, use hex");
                bOKClose = false;
            }
            strText =  m_oTbCopyTo.Text;
            strText = strText.Replace("0x", "");
            try
            {
                m_oFlashBlockCopyArgument.StartAddress_To = UInt32.Parse(strText, NumberStyles.HexNumber);
            }
            catch
            {
                MessageBox.Show("Copy To Address not in correct number format, use hex");
                bOKClose = false;
            }
            // DialogResult is set to OK and the form closed only when all three values parsed;
            // otherwise the user can correct the boxes and press OK again.
            if (bOKClose == true)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
