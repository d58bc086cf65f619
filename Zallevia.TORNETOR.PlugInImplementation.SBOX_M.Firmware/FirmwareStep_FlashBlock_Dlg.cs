/*
 * A dialog that edits one FirmwareStep_FlashBlock in place. UpdateData copies the block's values
 * into the controls on Load and again after each list edit or device import. The OK handler parses
 * the text boxes and writes them back to the block, closing only when every check passes. The copy
 * checkbox, the toolbar and double-click change the block at once, without waiting for OK. The
 * device import uses the shell to connect if needed, read the chosen flash table entry into the
 * block's Data and disconnect again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware
{
	/// <summary>
	/// This dialog edits one FirmwareStep_FlashBlock directly, through its text fields, the
	/// copy-argument list and imports from a file or a device.
	/// </summary>
	public class FirmwareStep_FlashBlock_Dlg : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label m_oLblRemark;
		private System.Windows.Forms.TextBox m_oTbRemark;
		private System.Windows.Forms.TextBox m_oTbVersionOfImport;
		private System.Windows.Forms.Label m_oLblVersionOfImport;
		private System.Windows.Forms.Label m_oLblDateTimeOfImport;
		private System.Windows.Forms.Label m_oLblLength;
		private System.Windows.Forms.TextBox m_oTbDateTimeOfImport;
		private System.Windows.Forms.TextBox m_oTbLength;
		private System.Windows.Forms.TextBox m_oTbName;
		private System.Windows.Forms.Label m_oLblName;
		private System.Windows.Forms.Button m_oBtnImportFromFile;
		private System.Windows.Forms.Label m_oLblStartAddress;
		private System.Windows.Forms.TextBox m_oTbStartAddress;
		private System.Windows.Forms.Label m_oLblRAMStartAddress;
		private System.Windows.Forms.TextBox m_oTbRAMStartAddress;
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.CheckBox m_oChBCopyData;
		private System.Windows.Forms.Panel m_oPnlCopyData;
		private System.Windows.Forms.ToolBar m_oToolbar_CopyData;
		private System.Windows.Forms.ListView m_oLstVCopyData;
		private System.Windows.Forms.ColumnHeader m_oClmCopyData_Length;
		private System.Windows.Forms.ColumnHeader m_oClmCopyData_ToPosition;
		private System.Windows.Forms.ColumnHeader m_oClmCopyData_FromPosition;
		private System.Windows.Forms.ToolBarButton m_oBtnAdd;
		private System.Windows.Forms.ToolBarButton m_oBtnDelete;
        private System.Windows.Forms.ToolBarButton m_oBtnEdit;
        private System.Windows.Forms.Label m_oLblOldName;
        private System.Windows.Forms.TextBox m_oTbOldName;
        private System.Windows.Forms.Button m_oBtnImportFromDevice;

		/// <summary>
		/// The block being edited. Handlers write to this object directly, so changes are visible
		/// to the caller even if OK never succeeds.
		/// </summary>
		FirmwareStep_FlashBlock m_oFlashBlock = null;
		/// <summary>
		/// The device shell. Only the import from device uses it, and that handler does nothing
		/// while it is null.
		/// </summary>
		IEShell m_itfEShell;

		/// <summary>
		/// oFlashBlock is required. If itfEShell is null, import from device does nothing.
		/// </summary>
		public FirmwareStep_FlashBlock_Dlg(FirmwareStep_FlashBlock oFlashBlock, IEShell itfEShell)
		{
			// This check runs before any control is created, so no handler below ever sees a null
			// block.
			if (oFlashBlock == null)
			{
				throw new ArgumentNullException("FirmwareStep_FlashBlock oFlashBlock");
			}

			// Both references are stored before InitializeComponent. The Load handler reads them
			// later through UpdateData.
			m_oFlashBlock = oFlashBlock;
			m_itfEShell = itfEShell;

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
			// When disposing is true, the call came from Dispose(), so managed members are
			// released. The base call runs in both cases.
			if( disposing )
			{
				if(components != null)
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
			this.m_oLblRemark = new System.Windows.Forms.Label();
			this.m_oTbRemark = new System.Windows.Forms.TextBox();
			this.m_oTbVersionOfImport = new System.Windows.Forms.TextBox();
			this.m_oLblVersionOfImport = new System.Windows.Forms.Label();
			this.m_oLblDateTimeOfImport = new System.Windows.Forms.Label();
			this.m_oLblLength = new System.Windows.Forms.Label();
			this.m_oTbDateTimeOfImport = new System.Windows.Forms.TextBox();
			this.m_oTbLength = new System.Windows.Forms.TextBox();
			this.m_oTbName = new System.Windows.Forms.TextBox();
			this.m_oLblName = new System.Windows.Forms.Label();
			this.m_oBtnImportFromFile = new System.Windows.Forms.Button();
			this.m_oLblStartAddress = new System.Windows.Forms.Label();
			this.m_oTbStartAddress = new System.Windows.Forms.TextBox();
			this.m_oLblRAMStartAddress = new System.Windows.Forms.Label();
			this.m_oTbRAMStartAddress = new System.Windows.Forms.TextBox();
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oChBCopyData = new System.Windows.Forms.CheckBox();
			this.m_oPnlCopyData = new System.Windows.Forms.Panel();
			this.m_oLstVCopyData = new System.Windows.Forms.ListView();
			this.m_oClmCopyData_FromPosition = new System.Windows.Forms.ColumnHeader();
			this.m_oClmCopyData_Length = new System.Windows.Forms.ColumnHeader();
			this.m_oClmCopyData_ToPosition = new System.Windows.Forms.ColumnHeader();
			this.m_oToolbar_CopyData = new System.Windows.Forms.ToolBar();
			this.m_oBtnAdd = new System.Windows.Forms.ToolBarButton();
			this.m_oBtnDelete = new System.Windows.Forms.ToolBarButton();
			this.m_oBtnEdit = new System.Windows.Forms.ToolBarButton();
			this.m_oLblOldName = new System.Windows.Forms.Label();
			this.m_oTbOldName = new System.Windows.Forms.TextBox();
			this.m_oBtnImportFromDevice = new System.Windows.Forms.Button();
			this.m_oPnlCopyData.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_oLblRemark
			// 
			this.m_oLblRemark.Location = new System.Drawing.Point(16, 104);
			this.m_oLblRemark.Name = "m_oLblRemark";
			this.m_oLblRemark.Size = new System.Drawing.Size(160, 16);
			this.m_oLblRemark.TabIndex = 2;
			this.m_oLblRemark.Text = "Step Description";
			// 
			// m_oTbRemark
			// 
			this.m_oTbRemark.Location = new System.Drawing.Point(184, 96);
			this.m_oTbRemark.Name = "m_oTbRemark";
			this.m_oTbRemark.Size = new System.Drawing.Size(144, 20);
			this.m_oTbRemark.TabIndex = 3;
			this.m_oTbRemark.Text = "";
			// 
			// m_oTbVersionOfImport
			// 
			this.m_oTbVersionOfImport.Location = new System.Drawing.Point(184, 232);
			this.m_oTbVersionOfImport.Name = "m_oTbVersionOfImport";
			this.m_oTbVersionOfImport.Size = new System.Drawing.Size(144, 20);
			this.m_oTbVersionOfImport.TabIndex = 11;
			this.m_oTbVersionOfImport.Text = "1.0.0.0";
			// 
			// m_oLblVersionOfImport
			// 
			this.m_oLblVersionOfImport.Location = new System.Drawing.Point(16, 232);
			this.m_oLblVersionOfImport.Name = "m_oLblVersionOfImport";
			this.m_oLblVersionOfImport.Size = new System.Drawing.Size(160, 16);
			this.m_oLblVersionOfImport.TabIndex = 10;
			this.m_oLblVersionOfImport.Text = "Version";
			this.m_oLblVersionOfImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblDateTimeOfImport
			// 
			this.m_oLblDateTimeOfImport.Location = new System.Drawing.Point(16, 256);
			this.m_oLblDateTimeOfImport.Name = "m_oLblDateTimeOfImport";
			this.m_oLblDateTimeOfImport.Size = new System.Drawing.Size(160, 16);
			this.m_oLblDateTimeOfImport.TabIndex = 12;
			this.m_oLblDateTimeOfImport.Text = "Date of Import";
			this.m_oLblDateTimeOfImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oLblLength
			// 
			this.m_oLblLength.Location = new System.Drawing.Point(16, 288);
			this.m_oLblLength.Name = "m_oLblLength";
			this.m_oLblLength.Size = new System.Drawing.Size(160, 16);
			this.m_oLblLength.TabIndex = 14;
			this.m_oLblLength.Text = "Length of Import";
			this.m_oLblLength.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbDateTimeOfImport
			// 
			this.m_oTbDateTimeOfImport.Location = new System.Drawing.Point(184, 256);
			this.m_oTbDateTimeOfImport.Name = "m_oTbDateTimeOfImport";
			this.m_oTbDateTimeOfImport.ReadOnly = true;
			this.m_oTbDateTimeOfImport.Size = new System.Drawing.Size(144, 20);
			this.m_oTbDateTimeOfImport.TabIndex = 13;
			this.m_oTbDateTimeOfImport.Text = "";
			// 
			// m_oTbLength
			// 
			this.m_oTbLength.Location = new System.Drawing.Point(184, 288);
			this.m_oTbLength.Name = "m_oTbLength";
			this.m_oTbLength.ReadOnly = true;
			this.m_oTbLength.Size = new System.Drawing.Size(144, 20);
			this.m_oTbLength.TabIndex = 15;
			this.m_oTbLength.Text = "";
			// 
			// m_oTbName
			// 
			this.m_oTbName.Location = new System.Drawing.Point(184, 136);
			this.m_oTbName.Name = "m_oTbName";
			this.m_oTbName.Size = new System.Drawing.Size(144, 20);
			this.m_oTbName.TabIndex = 5;
			this.m_oTbName.Text = "";
			// 
			// m_oLblName
			// 
			this.m_oLblName.Location = new System.Drawing.Point(16, 136);
			this.m_oLblName.Name = "m_oLblName";
			this.m_oLblName.Size = new System.Drawing.Size(160, 16);
			this.m_oLblName.TabIndex = 4;
			this.m_oLblName.Text = "Flash Block Name";
			this.m_oLblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnImportFromFile
			// 
			this.m_oBtnImportFromFile.Location = new System.Drawing.Point(16, 16);
			this.m_oBtnImportFromFile.Name = "m_oBtnImportFromFile";
			this.m_oBtnImportFromFile.Size = new System.Drawing.Size(216, 24);
			this.m_oBtnImportFromFile.TabIndex = 0;
			this.m_oBtnImportFromFile.Text = "Import Flash Block Data from File";
			this.m_oBtnImportFromFile.Click += new System.EventHandler(this.m_oBtnImport_Click);
			// 
			// m_oLblStartAddress
			// 
			this.m_oLblStartAddress.Location = new System.Drawing.Point(16, 168);
			this.m_oLblStartAddress.Name = "m_oLblStartAddress";
			this.m_oLblStartAddress.Size = new System.Drawing.Size(160, 16);
			this.m_oLblStartAddress.TabIndex = 6;
			this.m_oLblStartAddress.Text = "Flash Block Start Address";
			this.m_oLblStartAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbStartAddress
			// 
			this.m_oTbStartAddress.Location = new System.Drawing.Point(184, 168);
			this.m_oTbStartAddress.Name = "m_oTbStartAddress";
			this.m_oTbStartAddress.Size = new System.Drawing.Size(144, 20);
			this.m_oTbStartAddress.TabIndex = 7;
			this.m_oTbStartAddress.Text = "";
			// 
			// m_oLblRAMStartAddress
			// 
			this.m_oLblRAMStartAddress.Location = new System.Drawing.Point(16, 200);
			this.m_oLblRAMStartAddress.Name = "m_oLblRAMStartAddress";
			this.m_oLblRAMStartAddress.Size = new System.Drawing.Size(160, 16);
			this.m_oLblRAMStartAddress.TabIndex = 8;
			this.m_oLblRAMStartAddress.Text = "RAM Start Address";
			this.m_oLblRAMStartAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbRAMStartAddress
			// 
			this.m_oTbRAMStartAddress.Location = new System.Drawing.Point(184, 200);
			this.m_oTbRAMStartAddress.Name = "m_oTbRAMStartAddress";
			this.m_oTbRAMStartAddress.Size = new System.Drawing.Size(144, 20);
			this.m_oTbRAMStartAddress.TabIndex = 9;
			this.m_oTbRAMStartAddress.Text = "";
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.Location = new System.Drawing.Point(392, 544);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(104, 24);
			this.m_oBtnOKClose.TabIndex = 19;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oChBCopyData
			// 
			this.m_oChBCopyData.Location = new System.Drawing.Point(16, 328);
			this.m_oChBCopyData.Name = "m_oChBCopyData";
			this.m_oChBCopyData.Size = new System.Drawing.Size(312, 16);
			this.m_oChBCopyData.TabIndex = 16;
			this.m_oChBCopyData.Text = "Copy Data from existing Flash Block of Device";
			this.m_oChBCopyData.CheckedChanged += new System.EventHandler(this.m_oChBCopyData_CheckedChanged);
			// 
			// m_oPnlCopyData
			// 
			this.m_oPnlCopyData.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.m_oLstVCopyData,
																						 this.m_oToolbar_CopyData});
			this.m_oPnlCopyData.Location = new System.Drawing.Point(16, 384);
			this.m_oPnlCopyData.Name = "m_oPnlCopyData";
			this.m_oPnlCopyData.Size = new System.Drawing.Size(480, 152);
			this.m_oPnlCopyData.TabIndex = 11;
			// 
			// m_oLstVCopyData
			// 
			this.m_oLstVCopyData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this.m_oClmCopyData_FromPosition,
																							  this.m_oClmCopyData_Length,
																							  this.m_oClmCopyData_ToPosition});
			this.m_oLstVCopyData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVCopyData.GridLines = true;
			this.m_oLstVCopyData.Location = new System.Drawing.Point(0, 42);
			this.m_oLstVCopyData.MultiSelect = false;
			this.m_oLstVCopyData.Name = "m_oLstVCopyData";
			this.m_oLstVCopyData.Size = new System.Drawing.Size(480, 110);
			this.m_oLstVCopyData.TabIndex = 0;
			this.m_oLstVCopyData.View = System.Windows.Forms.View.Details;
			this.m_oLstVCopyData.DoubleClick += new System.EventHandler(this.m_oLstVCopyData_DoubleClick);
			// 
			// m_oClmCopyData_FromPosition
			// 
			this.m_oClmCopyData_FromPosition.Text = "From Position";
			this.m_oClmCopyData_FromPosition.Width = 100;
			// 
			// m_oClmCopyData_Length
			// 
			this.m_oClmCopyData_Length.Text = "Length";
			this.m_oClmCopyData_Length.Width = 100;
			// 
			// m_oClmCopyData_ToPosition
			// 
			this.m_oClmCopyData_ToPosition.Text = "To Position";
			this.m_oClmCopyData_ToPosition.Width = 100;
			// 
			// m_oToolbar_CopyData
			// 
			this.m_oToolbar_CopyData.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								   this.m_oBtnAdd,
																								   this.m_oBtnDelete,
																								   this.m_oBtnEdit});
			this.m_oToolbar_CopyData.DropDownArrows = true;
			this.m_oToolbar_CopyData.Location = new System.Drawing.Point(0, 0);
			this.m_oToolbar_CopyData.Name = "m_oToolbar_CopyData";
			this.m_oToolbar_CopyData.ShowToolTips = true;
			this.m_oToolbar_CopyData.Size = new System.Drawing.Size(480, 42);
			this.m_oToolbar_CopyData.TabIndex = 0;
			this.m_oToolbar_CopyData.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolbar_CopyData_ButtonClick);
			// 
			// m_oBtnAdd
			// 
			this.m_oBtnAdd.Text = "Add";
			// 
			// m_oBtnDelete
			// 
			this.m_oBtnDelete.Text = "Delete";
			// 
			// m_oBtnEdit
			// 
			this.m_oBtnEdit.Text = "Edit";
			// 
			// m_oLblOldName
			// 
			this.m_oLblOldName.Location = new System.Drawing.Point(16, 360);
			this.m_oLblOldName.Name = "m_oLblOldName";
			this.m_oLblOldName.Size = new System.Drawing.Size(160, 16);
			this.m_oLblOldName.TabIndex = 17;
			this.m_oLblOldName.Text = "Copy from Block";
			this.m_oLblOldName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oTbOldName
			// 
			this.m_oTbOldName.Location = new System.Drawing.Point(184, 360);
			this.m_oTbOldName.Name = "m_oTbOldName";
			this.m_oTbOldName.Size = new System.Drawing.Size(144, 20);
			this.m_oTbOldName.TabIndex = 18;
			this.m_oTbOldName.Text = "";
			// 
			// m_oBtnImportFromDevice
			// 
			this.m_oBtnImportFromDevice.Location = new System.Drawing.Point(16, 48);
			this.m_oBtnImportFromDevice.Name = "m_oBtnImportFromDevice";
			this.m_oBtnImportFromDevice.Size = new System.Drawing.Size(216, 24);
			this.m_oBtnImportFromDevice.TabIndex = 1;
			this.m_oBtnImportFromDevice.Text = "Import Flash Block Data from Device";
			this.m_oBtnImportFromDevice.Click += new System.EventHandler(this.m_oBtnImportFromDevice_Click);
			// 
			// FirmwareStep_FlashBlock_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(512, 573);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_oPnlCopyData,
																		  this.m_oChBCopyData,
																		  this.m_oBtnOKClose,
																		  this.m_oBtnImportFromFile,
																		  this.m_oTbVersionOfImport,
																		  this.m_oLblVersionOfImport,
																		  this.m_oTbRemark,
																		  this.m_oLblRemark,
																		  this.m_oLblDateTimeOfImport,
																		  this.m_oLblLength,
																		  this.m_oTbDateTimeOfImport,
																		  this.m_oTbLength,
																		  this.m_oTbName,
																		  this.m_oLblName,
																		  this.m_oLblStartAddress,
																		  this.m_oTbStartAddress,
																		  this.m_oLblRAMStartAddress,
																		  this.m_oTbRAMStartAddress,
																		  this.m_oLblOldName,
																		  this.m_oTbOldName,
																		  this.m_oBtnImportFromDevice});
			this.Name = "FirmwareStep_FlashBlock_Dlg";
			this.ShowInTaskbar = false;
			this.Text = "Define Flash Block";
			this.Load += new System.EventHandler(this.FirmwareStep_FlashBlock_Dlg_Load);
			this.m_oPnlCopyData.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The controls are filled once before the form appears. Later refreshes come from the
		/// handlers.
		/// </summary>
		private void FirmwareStep_FlashBlock_Dlg_Load(object sender, System.EventArgs e)
		{
			UpdateData();
		}

		/// <summary>
		/// Every text box is overwritten from the block. Text typed but not yet confirmed with OK
		/// is replaced by the stored values whenever a toolbar action, edit or device import calls
		/// this.
		/// </summary>
		private void UpdateData()
		{
			m_oTbRemark.Text = m_oFlashBlock.Remark;
			m_oTbName.Text = m_oFlashBlock.Name;
			// X8 pads to eight hex digits, so 0x1000 shows as "0x00001000". This is the form that
			// OK parses back.
			m_oTbStartAddress.Text = String.Format("0x{0:X8}", m_oFlashBlock.FlashBlock_StartAddress);
			m_oTbRAMStartAddress.Text = String.Format("0x{0:X8}", m_oFlashBlock.RAMStartAddress);
			// The OK handler parses this text back with new Version, so this form round-trips.
			m_oTbVersionOfImport.Text = m_oFlashBlock.VersionOfImport.ToString();
			m_oTbDateTimeOfImport.Text = m_oFlashBlock.DateTimeOfImport.ToString();
			// The length is shown in hex. A 256-byte block shows as "0x00000100".
			m_oTbLength.Text = String.Format("0x{0:X8}", m_oFlashBlock.Data.Length);

			// The list is rebuilt from the block on every call, after each Add, Delete or Edit.
			m_oLstVCopyData.Items.Clear();

			if (m_oFlashBlock.UseCurrentDevice_Data_ForCopy)
			{
				m_oChBCopyData.Checked = true;
				m_oTbOldName.Enabled = true;
				m_oLstVCopyData.Enabled = true;

				m_oTbOldName.Text = m_oFlashBlock.CurrentDevice_Name;

				// Each copy argument in the block's list becomes one row, in list order.
				for (int i = 0; i < m_oFlashBlock.FlashBlockCopyArgument_List.Count; i++)
				{
					FlashBlockCopyArgument oArgument = m_oFlashBlock.FlashBlockCopyArgument_List[i] as FlashBlockCopyArgument;
					string[] as_itms = new string[3];

					string [] as_Names = oArgument.GetDisplayNames();
				
					// At most three display names are copied, one per column. Columns without a
					// name stay empty.
					for (int i_Name = 0; i_Name < as_Names.Length && i_Name < as_itms.Length; i_Name++)
					{
						as_itms[i_Name] = as_Names[i_Name];
					}

					ListViewItem oItem = new ListViewItem(as_itms);
					// The argument is kept in Tag so that Delete and Edit can find it again in the
					// block's list.
					oItem.Tag = oArgument;
					m_oLstVCopyData.Items.Add(oItem);
				}
			}
			else
			{
				// With copying off, the name box is emptied and both copy controls are disabled.
				m_oChBCopyData.Checked = false;
				m_oTbOldName.Text = "";
				m_oTbOldName.Enabled = false;
				m_oLstVCopyData.Enabled = false;
			}
		}

		/// <summary>
		/// The name box and the argument list are enabled or disabled together with the checkbox.
		/// </summary>
		private void m_oChBCopyData_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_oChBCopyData.Checked)
			{
				m_oTbOldName.Enabled = true;
				m_oLstVCopyData.Enabled = true;
			}
			else
			{
				m_oTbOldName.Enabled = false;
				m_oLstVCopyData.Enabled = false;
			}

			// The checkbox writes to the flash block at once, without waiting for OK. The block
			// passed in is edited in place, and the form has no control box to cancel.
			m_oFlashBlock.CurrentDevice_Name = m_oTbOldName.Text;
			m_oFlashBlock.UseCurrentDevice_Data_ForCopy = m_oChBCopyData.Checked;
		}

		/// <summary>
		/// Fields are written one by one as they pass. A failing field keeps its old value in the
		/// block.
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Every field is checked so that each error is reported. The dialog stays open if any
			// check fails, but the fields that passed are already written.
			bool b_Ok = true;
			m_oFlashBlock.Remark = m_oTbRemark.Text;

			// A name must be 1 to 64 characters long.
			if (m_oTbName.Text.Length == 0 || m_oTbName.Text.Length > 64)
			{
				MessageBox.Show("Flash Block Name has incorrect length");
				b_Ok = false;
			}
			else
			{
				m_oFlashBlock.Name = m_oTbName.Text;
			}

			string s = m_oTbStartAddress.Text;
			// Only a lower-case "0x" is stripped, because HexNumber accepts bare hex digits only.
			// "0x08004000" becomes 0x08004000. More than 8 digits overflows UInt32, and the catch
			// below reports it.
			s = s.Replace("0x", "");
			try
			{
				m_oFlashBlock.FlashBlock_StartAddress = UInt32.Parse(s, System.Globalization.NumberStyles.HexNumber);
			}
			catch
			{
				MessageBox.Show("Flash Block Start Address not in correct number format, use hex");
				b_Ok = false;
			}

			// The RAM address follows the same rule as the start address: a lower-case "0x" is
			// stripped and the rest is parsed as hex.
			s = m_oTbRAMStartAddress.Text;
			s = s.Replace("0x", "");
			try
			{
				m_oFlashBlock.RAMStartAddress = UInt32.Parse(s, System.Globalization.NumberStyles.HexNumber);
			}
			catch
			{
				MessageBox.Show("RAM Start Address not in correct number format, use hex");
				b_Ok = false;
			}
			
			try
			{
				m_oFlashBlock.VersionOfImport = new Version(m_oTbVersionOfImport.Text);
			}
			catch
			{
				MessageBox.Show("Version not in correct format");
				b_Ok = false;
			}
			// The copy settings are written whatever the other checks found.
			m_oFlashBlock.CurrentDevice_Name = m_oTbOldName.Text;
			m_oFlashBlock.UseCurrentDevice_Data_ForCopy = m_oChBCopyData.Checked;

			// On failure DialogResult stays unchanged, so the form remains open for correction.
			if (b_Ok)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void m_oBtnImport_Click(object sender, System.EventArgs e)
		{
			// A file import changes only the import date and the length, so only those boxes are
			// refreshed.
			m_oFlashBlock.ImportData_FromFile();
			
			// The file import is not checked for success; the boxes simply show whatever the block
			// now holds.
			m_oTbDateTimeOfImport.Text = m_oFlashBlock.DateTimeOfImport.ToString();
			m_oTbLength.Text = String.Format("0x{0:X8}", m_oFlashBlock.Data.Length);
		}

		/// <summary>
		/// The pressed button is identified by comparing references with the three toolbar buttons.
		/// </summary>
		private void m_oToolbar_CopyData_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Add
			if (e.Button == m_oBtnAdd)
			{
				// The new argument is appended with default values, and UpdateData shows it as a
				// new row.
				m_oFlashBlock.FlashBlockCopyArgument_List.Add(new FlashBlockCopyArgument());
				UpdateData();
			}
			// Delete
			else if (e.Button == m_oBtnDelete)
			{
				// Delete needs exactly one selected row. MultiSelect is off, so a row is either
				// selected or not.
				if (1 == m_oLstVCopyData.SelectedItems.Count)
				{
					FlashBlockCopyArgument f = m_oLstVCopyData.SelectedItems[0].Tag as FlashBlockCopyArgument;

					// The argument is removed only if it is still in the block's list. The list is
					// then rebuilt either way.
					if (m_oFlashBlock.FlashBlockCopyArgument_List.Contains(f))
					{
						m_oFlashBlock.FlashBlockCopyArgument_List.Remove(f);
					}
					UpdateData();
				}
			}
			// Edit
			else if (e.Button == m_oBtnEdit)
			{
				// Edit opens the argument's own editor, then rebuilds the list so its new display
				// names appear.
				if (1 == m_oLstVCopyData.SelectedItems.Count)
				{
					FlashBlockCopyArgument f = m_oLstVCopyData.SelectedItems[0].Tag as FlashBlockCopyArgument;
					if (f != null)
					{
						f.Edit();
						UpdateData();
					}
				}
			}
		}

		/// <summary>
		/// A double-click does the same as the Edit button.
		/// </summary>
		private void m_oLstVCopyData_DoubleClick(object sender, System.EventArgs e)
		{
			if (1 == m_oLstVCopyData.SelectedItems.Count)
			{
				FlashBlockCopyArgument f = m_oLstVCopyData.SelectedItems[0].Tag as FlashBlockCopyArgument;
				if (f != null)
				{
					f.Edit();
					UpdateData();
				}
			}
		}

		/// <summary>
		/// Reads one flash table entry from the device into the block's Data. If no connection
		/// exists, one is opened first and closed again afterwards.
		/// </summary>
		private void m_oBtnImportFromDevice_Click(object sender, EventArgs e)
		{
			if (m_oFlashBlock != null && m_itfEShell != null)
			{
				bool b_ConnectionAvailable = true;

				// A connection is opened only when the shell is not already connected.
				if (EShell.eState.stConnected != m_itfEShell.State)
				{
                    string s_Msg = "Presse OK, then please switch the device off and on for identification";

					if (DialogResult.OK != MessageBox.Show(s_Msg, "Device Identification", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
					{
						return;
					}

					// DisconnectDevice is called even when connecting failed, before the error is
					// shown.
					if (!m_itfEShell.ConnectDevice(0L, 20000, null))
					{
						// The shell is disconnected before the error is shown, so a half-open
						// attempt is released.
						m_itfEShell.DisconnectDevice();
						MessageBox.Show("Connecting of the device has failed", "Device Connection failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					// Clearing the flag records that this handler opened the connection itself, so
					// it is closed again further down. A connection that was already connected is left
					// open.
					b_ConnectionAvailable = false;
				}

				// The device must provide at least one flash table entry to choose from.
				if (null == m_itfEShell.FlashTableList || 1 > m_itfEShell.FlashTableList.Count)
				{
					MessageBox.Show("Error: No Flashtable available");
					return;
				}

                // The import dialog's controls are filled directly. Its combo box lists every
                // table entry name.
                FirmwareStep_FlashBlock_ImportFromDevice_Dlg oDlg = new FirmwareStep_FlashBlock_ImportFromDevice_Dlg();
                oDlg.m_oCmbBImportBlock.Items.Clear();
                foreach (FlashTableList_Entry oTableEntry in m_itfEShell.FlashTableList)
                {
                    oDlg.m_oCmbBImportBlock.Items.Add(oTableEntry.Name);
                }
                // SelectedText puts the block's name into the combo's text. The name used later is
                // read from SelectedItem after OK.
                oDlg.m_oCmbBImportBlock.SelectedText = m_oFlashBlock.Name;
                // DataLength is passed as decimal text to match the parse below, while the length
                // box on this form shows hex.
                oDlg.m_oTbLenght.Text = m_oFlashBlock.DataLength.ToString();

                // Nothing changes in the block if the import dialog is cancelled. The connection
                // is still closed below if this handler opened it.
                if (DialogResult.OK == oDlg.ShowDialog())
                {
                    string s_Name = oDlg.m_oCmbBImportBlock.SelectedItem.ToString();
                    // The length is parsed as decimal, unlike the hex text in the address boxes.
                    // "256" gives 256, and text that is not a number throws FormatException.
                    uint u_Length;
                    try
                    {
                        u_Length = System.Convert.ToUInt32(oDlg.m_oTbLenght.Text);
                    }
                    catch
                    {
                        MessageBox.Show("Error: Length not valid");
                        // A connection opened here is closed before returning on a bad length.
                        if (!b_ConnectionAvailable)
                        {
                            m_itfEShell.DisconnectDevice();
                        }
                        return;
                    }
                    // The lookup needs both the name and the length to match an entry.
                    FlashTableList_Entry m_oEntry = m_itfEShell.FlashTableList.GetEntry(s_Name, u_Length);

                    // No table entry has both this name and this length, so nothing is read.
                    if (m_oEntry == null)
                    {
                        MessageBox.Show("Error: Name or Length not valid");
                        return;
                    }

                    uint u_StartAddress = m_oEntry.StartAddress;
                    // An FRAM read uses the block's current RAM start address, which is taken
                    // before the optional update below replaces it.
                    uint u_StartAddressRAM = m_oFlashBlock.RAMStartAddress;
                    // The entry's storage type chooses which read call fills Data.
                    eFlashTableList_EntryStorageType m_eStorageType = m_oEntry.StorageType;

                    if (m_eStorageType == eFlashTableList_EntryStorageType.FLASH)
                    {
                        // Flash is read from the table entry's start address for u_Length bytes.
                        m_oFlashBlock.Data = m_itfEShell.MemoryRead(u_StartAddress, u_Length, null);
                    }
                    else if (m_eStorageType == eFlashTableList_EntryStorageType.FRAM)
                    {
                        // FRAM is read by entry name from offset 0, using the RAM start address
                        // saved above.
                        m_oFlashBlock.Data = m_itfEShell.FRAMRead(s_Name, 0, u_Length, u_StartAddressRAM, null);
                    }
                    else
                    {
                        // Any other storage type clears Data.
                        m_oFlashBlock.Data = null;
                    }

                    // When the import dialog's update box is checked, the block also takes the
                    // entry's name and start address.
                    if (oDlg.m_ChbBUpdateMembers.Checked)
                    {
                        m_oFlashBlock.Name = s_Name;
                        m_oFlashBlock.FlashBlock_StartAddress = u_StartAddress;
                        // The RAM start address becomes a fixed value, not a value taken from the
                        // table entry.
                        m_oFlashBlock.RAMStartAddress = 0xA1000000;
                    }
                }

				// The connection is closed only if this handler opened it. A connection that was
				// already open is left open.
				if (!b_ConnectionAvailable)
				{
					m_itfEShell.DisconnectDevice();
				}

				// All controls are refreshed to show the new data length and any renamed or
				// readdressed fields.
				UpdateData();
			}
		}
	}
}
