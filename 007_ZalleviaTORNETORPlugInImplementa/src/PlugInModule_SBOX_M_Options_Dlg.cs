/*
 * Edits the plug-in wide preferences held by the associated plug-in module: the record archive
 * limit and its action, auto save and auto export after a download, and the information service
 * level with its log file and email notification settings. The constructor builds the controls,
 * registers the form for help support and replaces control texts with translations. The Load
 * handler copies Preferences into the controls, and the OK handler validates the archive limit
 * before writing every control back to Preferences. Radio and checkbox handlers keep the log and
 * email controls enabled only when they apply. The reset-devices button changes Preferences
 * directly while the dialog is open, and the test-email button overwrites Preferences only for the
 * duration of one send.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Zallevia.Common;
using Zallevia.Common.Support;
using Zallevia.Common.HelpSupport;
using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.Interfaces.PlugInInterface.V0101;
using Zallevia.TORNETOR.Interfaces.PlugInInterface.V0102;
using Zallevia.TORNETOR.Interfaces.Gui.Egui;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// The user dialog is implemented as a class derrived from Windows.Form class
	/// </summary>
	public class PlugInModule_SBOX_M_Options_Dlg : System.Windows.Forms.Form
	{
		#region GUI Members
		private System.Windows.Forms.Button m_oBtnOKClose;
		private System.Windows.Forms.Button m_oBtnCancel;
		private System.Windows.Forms.Label m_oTbInfo;
		private System.Windows.Forms.Label m_oLblEMailAddress;
		private System.Windows.Forms.TextBox m_oTbEMailAddress;
		private System.Windows.Forms.CheckBox m_oChbAutoSaveAfterRecord;
		private System.Windows.Forms.Button m_oBtnResetKnownDevices;
		private System.Windows.Forms.Label m_oLblResetKnownDevices;
		private System.Windows.Forms.Label m_oLblEMailServer;
		private System.Windows.Forms.TextBox m_oTbEMailServer;
		private System.Windows.Forms.Button m_oBtnTestEMail;
		private System.Windows.Forms.CheckBox m_oChbBInformationService_SendEMailNotification;
		private System.Windows.Forms.GroupBox m_oGrpBInformationService;
		/// <summary>
		/// The three radio buttons share one group box and their handlers also clear each other;
		/// Off disables every log and email control through UpdateEnableControls.
		/// </summary>
		private System.Windows.Forms.RadioButton m_oRdoBInformationService_Off;
		private System.Windows.Forms.RadioButton m_oRdoBInformationService_Basic;
		private System.Windows.Forms.RadioButton m_oRdoBInformationService_Extended;
		private System.Windows.Forms.CheckBox m_oChbBInformationService_WriteLogFile;
		private System.Windows.Forms.CheckBox m_oChbAutoExportAfterRecord;
		private System.Windows.Forms.Button m_oBtnExportProperties;
		private System.Windows.Forms.GroupBox m_oGrpBRecordControl;
        /// <summary>
        /// Holds the archive limit as free text; it is only checked when OK is pressed, where it
        /// must parse as an Int32 from 1 through 1024.
        /// </summary>
        private System.Windows.Forms.TextBox m_oTbRecordArchive_MaxNumArchives;
        private System.Windows.Forms.Label m_oLblRecordArchive_MaxNumArchives;
        /// <summary>
        /// Checked is saved as action value 1 and unchecked as 0; on load any nonzero stored action
        /// shows as checked.
        /// </summary>
        private System.Windows.Forms.CheckBox m_oChBRecordArchive_MaxNumArchives_ActionDelete;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region Private Member
		/// <summary>
		/// Set once in the constructor and not null afterwards; supplies Preferences, translations,
		/// help registration and the notification sender used by the handlers.
		/// </summary>
		private PlugInModule_SBOX_M m_oPlugInModule;												// associated PlugIn module object
		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="oPlugInModule">Calling PlugIn module object (null not allowed)</param>
		public PlugInModule_SBOX_M_Options_Dlg(PlugInModule_SBOX_M oPlugInModule)
		{
			// Check input parameters
			if(oPlugInModule == null)
				throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "PlugInModule_SBOX_M_Options_Dlg(): Contructor was called with null reference");

			// Save parameters
			m_oPlugInModule = oPlugInModule;

			// Init members
			InitializeComponent();

			// Add this instance of dialog to help support
			m_oPlugInModule.AddHelpSupport(this);

			// Translate dialog
			Translate();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			#region Remove this instance of dialog from Help Support
			// Runs on both the explicit dispose and the finalizer path, so the help registration
			// made in the constructor is dropped even when disposing is false; the null branch
			// only writes a trace line.
			if(m_oPlugInModule != null)
				m_oPlugInModule.RemoveHelpSupport(this);
			else
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			#endregion

			// Only an explicit dispose releases the designer components container.
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// Base disposal comes last, so the form is still intact while help support is removed.
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - change the contents of this method
		/// with the code editor !
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlugInModule_SBOX_M_Options_Dlg));
            this.m_oLblEMailAddress = new System.Windows.Forms.Label();
            this.m_oTbEMailAddress = new System.Windows.Forms.TextBox();
            this.m_oBtnOKClose = new System.Windows.Forms.Button();
            this.m_oBtnCancel = new System.Windows.Forms.Button();
            this.m_oTbInfo = new System.Windows.Forms.Label();
            this.m_oChbBInformationService_SendEMailNotification = new System.Windows.Forms.CheckBox();
            this.m_oChbAutoSaveAfterRecord = new System.Windows.Forms.CheckBox();
            this.m_oBtnResetKnownDevices = new System.Windows.Forms.Button();
            this.m_oLblResetKnownDevices = new System.Windows.Forms.Label();
            this.m_oLblEMailServer = new System.Windows.Forms.Label();
            this.m_oTbEMailServer = new System.Windows.Forms.TextBox();
            this.m_oBtnTestEMail = new System.Windows.Forms.Button();
            this.m_oGrpBInformationService = new System.Windows.Forms.GroupBox();
            this.m_oRdoBInformationService_Off = new System.Windows.Forms.RadioButton();
            this.m_oRdoBInformationService_Basic = new System.Windows.Forms.RadioButton();
            this.m_oRdoBInformationService_Extended = new System.Windows.Forms.RadioButton();
            this.m_oChbBInformationService_WriteLogFile = new System.Windows.Forms.CheckBox();
            this.m_oChbAutoExportAfterRecord = new System.Windows.Forms.CheckBox();
            this.m_oBtnExportProperties = new System.Windows.Forms.Button();
            this.m_oGrpBRecordControl = new System.Windows.Forms.GroupBox();
            this.m_oTbRecordArchive_MaxNumArchives = new System.Windows.Forms.TextBox();
            this.m_oLblRecordArchive_MaxNumArchives = new System.Windows.Forms.Label();
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete = new System.Windows.Forms.CheckBox();
            this.m_oGrpBInformationService.SuspendLayout();
            this.m_oGrpBRecordControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oLblEMailAddress
            // 
            this.m_oLblEMailAddress.Location = new System.Drawing.Point(32, 152);
            this.m_oLblEMailAddress.Name = "m_oLblEMailAddress";
            this.m_oLblEMailAddress.Size = new System.Drawing.Size(120, 20);
            this.m_oLblEMailAddress.TabIndex = 5;
            this.m_oLblEMailAddress.Text = "Email Adresse";
            this.m_oLblEMailAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbEMailAddress
            // 
            this.m_oTbEMailAddress.Location = new System.Drawing.Point(152, 152);
            this.m_oTbEMailAddress.MaxLength = 64;
            this.m_oTbEMailAddress.Name = "m_oTbEMailAddress";
            this.m_oTbEMailAddress.Size = new System.Drawing.Size(288, 20);
            this.m_oTbEMailAddress.TabIndex = 6;
            this.m_oTbEMailAddress.Text = "";
            // 
            // m_oBtnOKClose
            // 
            this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnOKClose.Location = new System.Drawing.Point(104, 552);
            this.m_oBtnOKClose.Name = "m_oBtnOKClose";
            this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnOKClose.TabIndex = 3;
            this.m_oBtnOKClose.Text = "OK";
            this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
            // 
            // m_oBtnCancel
            // 
            this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.m_oBtnCancel.Location = new System.Drawing.Point(248, 552);
            this.m_oBtnCancel.Name = "m_oBtnCancel";
            this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnCancel.TabIndex = 4;
            this.m_oBtnCancel.Text = "Abbrechen";
            this.m_oBtnCancel.Click += new System.EventHandler(this.m_oBtnCancel_Click);
            // 
            // m_oTbInfo
            // 
            this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
            this.m_oTbInfo.Name = "m_oTbInfo";
            this.m_oTbInfo.Size = new System.Drawing.Size(464, 48);
            this.m_oTbInfo.TabIndex = 5;
            this.m_oTbInfo.Text = "Diese Einstellungen beziehen sich auf das \'SBO..-M Network\' PlugIn und sind für a" +
                "lle Projekte gültig.";
            this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oChbBInformationService_SendEMailNotification
            // 
            this.m_oChbBInformationService_SendEMailNotification.Location = new System.Drawing.Point(16, 128);
            this.m_oChbBInformationService_SendEMailNotification.Name = "m_oChbBInformationService_SendEMailNotification";
            this.m_oChbBInformationService_SendEMailNotification.Size = new System.Drawing.Size(424, 16);
            this.m_oChbBInformationService_SendEMailNotification.TabIndex = 4;
            this.m_oChbBInformationService_SendEMailNotification.Text = "Sende Informationen als Email Benachrichtigung";
            this.m_oChbBInformationService_SendEMailNotification.CheckedChanged += new System.EventHandler(this.m_oChbBInformationService_SendEMailNotification_CheckedChanged);
            // 
            // m_oChbAutoSaveAfterRecord
            // 
            this.m_oChbAutoSaveAfterRecord.Location = new System.Drawing.Point(16, 144);
            this.m_oChbAutoSaveAfterRecord.Name = "m_oChbAutoSaveAfterRecord";
            this.m_oChbAutoSaveAfterRecord.Size = new System.Drawing.Size(376, 32);
            this.m_oChbAutoSaveAfterRecord.TabIndex = 0;
            this.m_oChbAutoSaveAfterRecord.Text = "Projekt automatisch speichern";
            // 
            // m_oBtnResetKnownDevices
            // 
            this.m_oBtnResetKnownDevices.Location = new System.Drawing.Point(336, 56);
            this.m_oBtnResetKnownDevices.Name = "m_oBtnResetKnownDevices";
            this.m_oBtnResetKnownDevices.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnResetKnownDevices.TabIndex = 2;
            this.m_oBtnResetKnownDevices.Text = "Zurücksetzen";
            this.m_oBtnResetKnownDevices.Click += new System.EventHandler(this.m_oBtnResetKnownDevices_Click);
            // 
            // m_oLblResetKnownDevices
            // 
            this.m_oLblResetKnownDevices.Location = new System.Drawing.Point(8, 56);
            this.m_oLblResetKnownDevices.Name = "m_oLblResetKnownDevices";
            this.m_oLblResetKnownDevices.Size = new System.Drawing.Size(336, 24);
            this.m_oLblResetKnownDevices.TabIndex = 1;
            this.m_oLblResetKnownDevices.Text = "Liste der bekannten Geräte und Passwörter zurücksetzen";
            this.m_oLblResetKnownDevices.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblEMailServer
            // 
            this.m_oLblEMailServer.Location = new System.Drawing.Point(32, 176);
            this.m_oLblEMailServer.Name = "m_oLblEMailServer";
            this.m_oLblEMailServer.Size = new System.Drawing.Size(120, 20);
            this.m_oLblEMailServer.TabIndex = 7;
            this.m_oLblEMailServer.Text = "Email Server (SMTP)";
            this.m_oLblEMailServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oTbEMailServer
            // 
            this.m_oTbEMailServer.Location = new System.Drawing.Point(152, 176);
            this.m_oTbEMailServer.MaxLength = 64;
            this.m_oTbEMailServer.Name = "m_oTbEMailServer";
            this.m_oTbEMailServer.Size = new System.Drawing.Size(288, 20);
            this.m_oTbEMailServer.TabIndex = 8;
            this.m_oTbEMailServer.Text = "";
            // 
            // m_oBtnTestEMail
            // 
            this.m_oBtnTestEMail.Location = new System.Drawing.Point(328, 200);
            this.m_oBtnTestEMail.Name = "m_oBtnTestEMail";
            this.m_oBtnTestEMail.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnTestEMail.TabIndex = 9;
            this.m_oBtnTestEMail.Text = "Email testen";
            this.m_oBtnTestEMail.Click += new System.EventHandler(this.m_oBtnTestEMail_Click);
            // 
            // m_oGrpBInformationService
            // 
            this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Off);
            this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Basic);
            this.m_oGrpBInformationService.Controls.Add(this.m_oRdoBInformationService_Extended);
            this.m_oGrpBInformationService.Controls.Add(this.m_oChbBInformationService_SendEMailNotification);
            this.m_oGrpBInformationService.Controls.Add(this.m_oChbBInformationService_WriteLogFile);
            this.m_oGrpBInformationService.Controls.Add(this.m_oLblEMailAddress);
            this.m_oGrpBInformationService.Controls.Add(this.m_oTbEMailAddress);
            this.m_oGrpBInformationService.Controls.Add(this.m_oLblEMailServer);
            this.m_oGrpBInformationService.Controls.Add(this.m_oTbEMailServer);
            this.m_oGrpBInformationService.Controls.Add(this.m_oBtnTestEMail);
            this.m_oGrpBInformationService.Location = new System.Drawing.Point(8, 304);
            this.m_oGrpBInformationService.Name = "m_oGrpBInformationService";
            this.m_oGrpBInformationService.Size = new System.Drawing.Size(448, 232);
            this.m_oGrpBInformationService.TabIndex = 23;
            this.m_oGrpBInformationService.TabStop = false;
            this.m_oGrpBInformationService.Text = "Informations-Dienst";
            // 
            // m_oRdoBInformationService_Off
            // 
            this.m_oRdoBInformationService_Off.Location = new System.Drawing.Point(16, 24);
            this.m_oRdoBInformationService_Off.Name = "m_oRdoBInformationService_Off";
            this.m_oRdoBInformationService_Off.Size = new System.Drawing.Size(424, 16);
            this.m_oRdoBInformationService_Off.TabIndex = 0;
            this.m_oRdoBInformationService_Off.Text = "Aus";
            this.m_oRdoBInformationService_Off.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Off_CheckedChanged);
            // 
            // m_oRdoBInformationService_Basic
            // 
            this.m_oRdoBInformationService_Basic.Location = new System.Drawing.Point(16, 48);
            this.m_oRdoBInformationService_Basic.Name = "m_oRdoBInformationService_Basic";
            this.m_oRdoBInformationService_Basic.Size = new System.Drawing.Size(424, 16);
            this.m_oRdoBInformationService_Basic.TabIndex = 1;
            this.m_oRdoBInformationService_Basic.Text = "Informiere nach Herunterladen einer Aufnahme";
            this.m_oRdoBInformationService_Basic.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Basic_CheckedChanged);
            // 
            // m_oRdoBInformationService_Extended
            // 
            this.m_oRdoBInformationService_Extended.Location = new System.Drawing.Point(16, 72);
            this.m_oRdoBInformationService_Extended.Name = "m_oRdoBInformationService_Extended";
            this.m_oRdoBInformationService_Extended.Size = new System.Drawing.Size(424, 16);
            this.m_oRdoBInformationService_Extended.TabIndex = 2;
            this.m_oRdoBInformationService_Extended.Text = "Informiere über Programm-Start/Stop, Störungen und Aufnahmen";
            this.m_oRdoBInformationService_Extended.CheckedChanged += new System.EventHandler(this.m_oRdoBInformationService_Extended_CheckedChanged);
            // 
            // m_oChbBInformationService_WriteLogFile
            // 
            this.m_oChbBInformationService_WriteLogFile.Location = new System.Drawing.Point(16, 104);
            this.m_oChbBInformationService_WriteLogFile.Name = "m_oChbBInformationService_WriteLogFile";
            this.m_oChbBInformationService_WriteLogFile.Size = new System.Drawing.Size(424, 16);
            this.m_oChbBInformationService_WriteLogFile.TabIndex = 3;
            this.m_oChbBInformationService_WriteLogFile.Text = "Speichere Informationen in Log-File";
            // 
            // m_oChbAutoExportAfterRecord
            // 
            this.m_oChbAutoExportAfterRecord.Location = new System.Drawing.Point(16, 32);
            this.m_oChbAutoExportAfterRecord.Name = "m_oChbAutoExportAfterRecord";
            this.m_oChbAutoExportAfterRecord.Size = new System.Drawing.Size(312, 32);
            this.m_oChbAutoExportAfterRecord.TabIndex = 0;
            this.m_oChbAutoExportAfterRecord.Text = "Aufnahme automatisch als Video exportieren";
            // 
            // m_oBtnExportProperties
            // 
            this.m_oBtnExportProperties.Location = new System.Drawing.Point(328, 32);
            this.m_oBtnExportProperties.Name = "m_oBtnExportProperties";
            this.m_oBtnExportProperties.Size = new System.Drawing.Size(112, 24);
            this.m_oBtnExportProperties.TabIndex = 2;
            this.m_oBtnExportProperties.Text = "Einstellungen";
            this.m_oBtnExportProperties.Click += new System.EventHandler(this.m_oBtnExportProperties_Click);
            // 
            // m_oGrpBRecordControl
            // 
            this.m_oGrpBRecordControl.Controls.Add(this.m_oTbRecordArchive_MaxNumArchives);
            this.m_oGrpBRecordControl.Controls.Add(this.m_oLblRecordArchive_MaxNumArchives);
            this.m_oGrpBRecordControl.Controls.Add(this.m_oChBRecordArchive_MaxNumArchives_ActionDelete);
            this.m_oGrpBRecordControl.Controls.Add(this.m_oChbAutoSaveAfterRecord);
            this.m_oGrpBRecordControl.Controls.Add(this.m_oBtnExportProperties);
            this.m_oGrpBRecordControl.Controls.Add(this.m_oChbAutoExportAfterRecord);
            this.m_oGrpBRecordControl.Location = new System.Drawing.Point(8, 96);
            this.m_oGrpBRecordControl.Name = "m_oGrpBRecordControl";
            this.m_oGrpBRecordControl.Size = new System.Drawing.Size(448, 192);
            this.m_oGrpBRecordControl.TabIndex = 27;
            this.m_oGrpBRecordControl.TabStop = false;
            this.m_oGrpBRecordControl.Text = "Aufnahmesteuerung - Aktionen nach Herunterladen einer Aufnahme";
            // 
            // m_oTbRecordArchive_MaxNumArchives
            // 
            this.m_oTbRecordArchive_MaxNumArchives.Location = new System.Drawing.Point(324, 112);
            this.m_oTbRecordArchive_MaxNumArchives.Name = "m_oTbRecordArchive_MaxNumArchives";
            this.m_oTbRecordArchive_MaxNumArchives.Size = new System.Drawing.Size(112, 20);
            this.m_oTbRecordArchive_MaxNumArchives.TabIndex = 28;
            this.m_oTbRecordArchive_MaxNumArchives.Text = "";
            // 
            // m_oLblRecordArchive_MaxNumArchives
            // 
            this.m_oLblRecordArchive_MaxNumArchives.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblRecordArchive_MaxNumArchives.Location = new System.Drawing.Point(32, 112);
            this.m_oLblRecordArchive_MaxNumArchives.Name = "m_oLblRecordArchive_MaxNumArchives";
            this.m_oLblRecordArchive_MaxNumArchives.Size = new System.Drawing.Size(272, 24);
            this.m_oLblRecordArchive_MaxNumArchives.TabIndex = 27;
            this.m_oLblRecordArchive_MaxNumArchives.Text = "Lösche / stoppe ab Anzahl Aufnahmen:";
            this.m_oLblRecordArchive_MaxNumArchives.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oChBRecordArchive_MaxNumArchives_ActionDelete
            // 
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.Location = new System.Drawing.Point(16, 72);
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.Name = "m_oChBRecordArchive_MaxNumArchives_ActionDelete";
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.Size = new System.Drawing.Size(424, 32);
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.TabIndex = 29;
            this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.Text = "Überwachungsmodus: Lösche älteste Aufnahme automatisch, wenn Anzahl erreicht ist (" +
                "wenn deaktiviert wird der Überwachungsmodus gestoppt).";
            // 
            // PlugInModule_SBOX_M_Options_Dlg
            // 
            this.AcceptButton = this.m_oBtnOKClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_oBtnCancel;
            this.ClientSize = new System.Drawing.Size(464, 581);
            this.Controls.Add(this.m_oGrpBRecordControl);
            this.Controls.Add(this.m_oGrpBInformationService);
            this.Controls.Add(this.m_oTbInfo);
            this.Controls.Add(this.m_oBtnOKClose);
            this.Controls.Add(this.m_oBtnCancel);
            this.Controls.Add(this.m_oBtnResetKnownDevices);
            this.Controls.Add(this.m_oLblResetKnownDevices);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PlugInModule_SBOX_M_Options_Dlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Eigenschaften des \'SBO..-M Network\' PlugIns";
            this.Load += new System.EventHandler(this.PlugInModule_SBOX_M_Options_Dlg_Load);
            this.m_oGrpBInformationService.ResumeLayout(false);
            this.m_oGrpBRecordControl.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Translation support

		/// <summary>
		/// Translate all Windows Controls which have to translated.
		/// </summary>
		protected void Translate()
		{
			// The constructor already rejects a null module, so this guard only matters for calls
			// made later, for example from a subclass, since the method is protected.
			if(m_oPlugInModule != null)
			{
				// Each call passes a key built from the dialog class name and the control name,
				// together with German text that matches the designer default.
				this.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.Title", "Eigenschaften des SBO..-M PlugIns");
				m_oTbInfo.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oTbInfo", "Diese Einstellungen beziehen sich auf das \'SBO..-M Network\' PlugIn und sind für alle Projekte gültig.");
				m_oLblResetKnownDevices.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblResetKnownDevices", "Liste der bekannten Geräte und Passwörter zurücksetzen");
				m_oGrpBRecordControl.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oGrpBRecordControl", "Aufnahmesteuerung - Aktionen nach Herunterladen einer Aufnahme");						
				m_oChbAutoSaveAfterRecord.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbAutoSaveAfterRecord", "Projekt automatisch speichern");
				m_oChbAutoExportAfterRecord.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbAutoExportAfterRecord", "Projekt automatisch exportieren");
				m_oBtnExportProperties.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnExportProperties", "Eigenschaften");
				m_oLblRecordArchive_MaxNumArchives.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblRecordArchive_MaxNumArchives", "Lösche / stoppe ab Anzahl Aufnahmen:");
				m_oChBRecordArchive_MaxNumArchives_ActionDelete.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChBRecordArchive_MaxNumArchives_ActionDelete", "Überwachungsmodus: Lösche älteste Aufnahme automatisch, wenn Anzahl erreicht ist (wenn deaktiviert wird der Überwachungsmodus gestoppt).");
				m_oBtnResetKnownDevices.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnResetKnownDevices", "Zurücksetzen");
				m_oGrpBInformationService.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oGrpBInformationService", "Informations-Dienst");
				m_oRdoBInformationService_Off.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Off", "Aus");
				m_oRdoBInformationService_Basic.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Basic", "Informiere nach Herunterladen einer Aufnahme");
				m_oRdoBInformationService_Extended.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Extended", "Informiere über Programm-Start/Stop, Störungen und Aufnahmen");
				m_oChbBInformationService_WriteLogFile.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_WriteLogFile", "Speichere Informationen in Log-File");
				m_oChbBInformationService_SendEMailNotification.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_SendEMailNotification", "Sende Informationen als Email Benachrichtigung");
				m_oLblEMailAddress.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailAddress", "Email Adresse");
				m_oLblEMailServer.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailServer", "Email Server (SMTP)");
				m_oBtnTestEMail.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnTestEMail", "Email testen");
				// OK and Cancel use shared DialogTitle keys rather than dialog-specific ones, so
				// their texts follow those common entries.
				m_oBtnOKClose.Text = m_oPlugInModule.Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text = m_oPlugInModule.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}
		#endregion

		#region Event handler

		/// <summary>
		/// Cancel button - Close dialog
		/// </summary>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			// Escape also lands here because the designer sets this button as CancelButton; Close
			// is called as well so the form closes even when it is shown modeless.
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		
		/// <summary>
		/// OK button - Update preferences and close dialog
		/// </summary>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Allow close dialog
			bool bAllowClose = true;

			// When Preferences is null nothing is validated or saved, bAllowClose stays true and
			// the dialog still closes with OK.
			if(m_oPlugInModule.Preferences != null)
			{
				int iMaxNumArchives;

				// Preloads the stored value so that a failed parse still leaves a number for the
				// range check below. For example, text 'abc' with a stored 50 shows one error,
				// while a stored value out of range would show the error twice.
				iMaxNumArchives = m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives;

				try
				{
					// Empty, non-numeric or overflowing text makes the conversion throw, and every
					// such exception is caught below.
					iMaxNumArchives = System.Convert.ToInt32(m_oTbRecordArchive_MaxNumArchives.Text);
				} 
				catch
				{
					System.Windows.Forms.MessageBox.Show(
						m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.RecordArchive_MaxNumArchives_Error", "Die Zahl für 'Maximale Anzahl an Aufnahmen im Aufnahmearchiv' ist nicht gültig.\r\nZulässige Werte sind 1 bis 1000."), 
						m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Error);
					bAllowClose = false;
				}

				// Accepts 1 through 1024. For example, '0', '-3' and '2000' are rejected, while
				// '1024' is kept.
				if(iMaxNumArchives <= 0 || iMaxNumArchives > 1024)
				{
					System.Windows.Forms.MessageBox.Show(
						m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.RecordArchive_MaxNumArchives_Error", "Die Zahl für 'Maximale Anzahl an Aufnahmen im Aufnahmearchiv' ist nicht gültig.\r\nZulässige Werte sind 1 bis 1000."), 
						m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"), 
						System.Windows.Forms.MessageBoxButtons.OK, 
						System.Windows.Forms.MessageBoxIcon.Error);
					bAllowClose = false;
				}

				// Returns before any preference is written, so a bad limit leaves every setting
				// unchanged and keeps the dialog open for correction.
				if(!bAllowClose)
					return;

				m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives = iMaxNumArchives;

				// 1 = delete oldest record, 0 = stop saving
				if(m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked)
					m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action = 1;
				else
					m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action = 0;

				m_oPlugInModule.Preferences.AutoSave = m_oChbAutoSaveAfterRecord.Checked;
				m_oPlugInModule.Preferences.AutoExport = m_oChbAutoExportAfterRecord.Checked;

				// If no radio button is checked, the stored service type is left as it was.
				if(m_oRdoBInformationService_Off.Checked)
					m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.Off;
				else
					if(m_oRdoBInformationService_Basic.Checked)
						m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.Basic;
					else
						if(m_oRdoBInformationService_Extended.Checked)
							m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.Extended;

				// The address and server text are stored as typed, without format checks, and are
				// saved even while their controls are disabled.
				m_oPlugInModule.Preferences.UserInformationService_WriteLogFile = m_oChbBInformationService_WriteLogFile.Checked;
				m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
				m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = m_oTbEMailAddress.Text;
				m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = m_oTbEMailServer.Text;
			}

			if(bAllowClose)
			{
				// Setting OK before Close lets the caller of ShowDialog tell a confirmed edit from
				// a cancelled one.
				DialogResult = System.Windows.Forms.DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Form Load Event Handler
		/// </summary>
		private void PlugInModule_SBOX_M_Options_Dlg_Load(object sender, System.EventArgs e)
		{
			// With no Preferences the controls keep their designer defaults: empty text boxes,
			// unchecked boxes and no radio button selected.
			if(m_oPlugInModule.Preferences != null)
			{
				m_oTbRecordArchive_MaxNumArchives.Text = m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives.ToString();

				if(m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action == 0)
					m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked = false;
				else
					m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked = true;

				m_oChbAutoSaveAfterRecord.Checked = m_oPlugInModule.Preferences.AutoSave;
				m_oChbAutoExportAfterRecord.Checked = m_oPlugInModule.Preferences.AutoExport;
				// All three radio buttons are cleared first, so a stored type that matches none of
				// the three leaves none selected. In that case OK later keeps the stored type
				// unchanged.
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Basic.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
				if(m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Off)
					m_oRdoBInformationService_Off.Checked = true;
				else
					if(m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Basic)
						m_oRdoBInformationService_Basic.Checked = true;
					else
						if(m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Extended)
							m_oRdoBInformationService_Extended.Checked = true;
				m_oChbBInformationService_WriteLogFile.Checked = m_oPlugInModule.Preferences.UserInformationService_WriteLogFile;
				m_oChbBInformationService_SendEMailNotification.Checked = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
				m_oTbEMailAddress.Text = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
				m_oTbEMailServer.Text = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

				// Called explicitly because assigning Checked the value it already has raises no
				// CheckedChanged, so the enable state would otherwise stay at the designer
				// default.
				UpdateEnableControls();
			}
		}

		/// <summary>
		/// Update enable controls
		/// </summary>
		protected void UpdateEnableControls()
		{
			// Any state other than Off, including no radio button selected, enables the log and
			// email options.
			if(!m_oRdoBInformationService_Off.Checked)
			{
				m_oChbBInformationService_WriteLogFile.Enabled = true;
				m_oChbBInformationService_SendEMailNotification.Enabled = true;
				// The address, server and test button follow the email checkbox, so a test can
				// only be started with email notification ticked.
				if(m_oChbBInformationService_SendEMailNotification.Checked)
				{
					m_oTbEMailAddress.Enabled = true;
					m_oTbEMailServer.Enabled = true;
					m_oBtnTestEMail.Enabled = true;
				}
				else
				{
					m_oTbEMailAddress.Enabled = false;
					m_oTbEMailServer.Enabled = false;
					m_oBtnTestEMail.Enabled = false;
				}
			}
			else
			{
				// With Off selected the email checkbox is disabled but keeps its Checked value,
				// which is still saved on OK.
				m_oChbBInformationService_WriteLogFile.Enabled = false;
				m_oChbBInformationService_SendEMailNotification.Enabled = false;
				m_oTbEMailAddress.Enabled = false;
				m_oTbEMailServer.Enabled = false;
				m_oBtnTestEMail.Enabled = false;
			}
		}

		/// <summary>
		/// Button - Reset list of known devices
		/// </summary>
		private void m_oBtnResetKnownDevices_Click(object sender, System.EventArgs e)
		{
			// Does nothing when Preferences is null.
			if(m_oPlugInModule.Preferences != null)
			{
				if(DialogResult.Yes == System.Windows.Forms.MessageBox.Show(
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning", "Liste der bekannten Geräte wirklich zurücksetzen ?\r\nBekannte Geräte und Passwörter gehen dabei verloren"), 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning_DlgTitle", "Liste der bekannten Geräte zurücksetzen"), 
					System.Windows.Forms.MessageBoxButtons.YesNo))
				{
					// The reset happens at once on Yes and is not undone by Cancel, unlike the
					// other settings, which are only written on OK.
					m_oPlugInModule.Preferences.ResetKnownDeviceList();
				}
			}
		}

		/// <summary>
		/// Button - Test email
		/// </summary>
		private void m_oBtnTestEMail_Click(object sender, System.EventArgs e)
		{
			// Saves the four preference values that the test overwrites, so the send can use the
			// unsaved dialog inputs without committing them.
			eUserInformationServiceType eOldUserInformationServiceType = m_oPlugInModule.Preferences.UserInformationServiceType;
			bool bOldInformationService_SendEMailNotification = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
			string sOldInformationService_EMailAddress = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
			string sOldInformationService_EMailServer = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

			// ManualTest is set both in Preferences here and as the first argument of the write
			// call below.
			m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.ManualTest;
			m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = m_oTbEMailAddress.Text;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = m_oTbEMailServer.Text;
			string sInfoText = m_oPlugInModule.Translate("InformationService.SendTestEMail", "Test-Email wurde gesendet");
			string sInfoHeadline = m_oPlugInModule.Translate("InformationService.TestEMail", "Test-Email");
			string sInfoSubject = sInfoHeadline;

			// The boolean result of the send decides which message box appears.
			if(m_oPlugInModule.UserInformationService_Write(eUserInformationServiceType.ManualTest, sInfoText, sInfoHeadline, sInfoSubject, null))
			{
				System.Windows.Forms.MessageBox.Show(m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.TestMailSuccess", "Die Test eMail wurde erfolgreich gesendet"), 
					m_oPlugInModule.Translate("DialogTitle.Result", "Ergebnis"), 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
			{
				System.Windows.Forms.MessageBox.Show(m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.TestMailError1", "Die Test eMail konnte nicht gesendet werden"), 
					m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"), 
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Error);
			}

			// Restores the saved values after the message box is closed, so the preferences after
			// the test match those before it.
			m_oPlugInModule.Preferences.UserInformationServiceType = eOldUserInformationServiceType;
			m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = bOldInformationService_SendEMailNotification;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = sOldInformationService_EMailAddress;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = sOldInformationService_EMailServer;
		}

		/// <summary>
		/// User information service Off radio button
		/// </summary>
		private void m_oRdoBInformationService_Off_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking the other two raises their CheckedChanged handlers, which see Checked
			// false, clear nothing and only refresh the enable state again.
			if(m_oRdoBInformationService_Off.Checked)
			{
				m_oRdoBInformationService_Basic.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
			}
			// Runs on both check and uncheck, so the enable state follows every change.
			UpdateEnableControls();
		}

		/// <summary>
		/// User information service Basic radio button
		/// </summary>
		private void m_oRdoBInformationService_Basic_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_oRdoBInformationService_Basic.Checked)
			{
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
			}
			UpdateEnableControls();
		}

		/// <summary>
		/// User information service Extended radio button
		/// </summary>
		private void m_oRdoBInformationService_Extended_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_oRdoBInformationService_Extended.Checked)
			{
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Basic.Checked = false;
			}
			UpdateEnableControls();
		}

		/// <summary>
		/// Checkbox - Send Email notification
		/// </summary>
		private void m_oChbBInformationService_SendEMailNotification_CheckedChanged(object sender, System.EventArgs e)
		{
			// Toggling the checkbox only changes which email controls are enabled; its value is
			// read on OK.
			UpdateEnableControls();
		}

		/// <summary>
		/// Button - Export properties
		/// </summary>
		private void m_oBtnExportProperties_Click(object sender, System.EventArgs e)
		{

            try
            {
                // The export settings dialog is created with this plug-in module and shown
                // modally; its result is not read here.
                ExportProperties_Dlg exp = new Dialogs.ExportProperties_Dlg(m_oPlugInModule, null, false, false, 0.0);
                exp.ShowDialog();
            }
            catch (Exception exc)
            {
                // Any exception from creating or showing the export dialog is only traced, and the
                // options dialog stays open.
                System.Diagnostics.Trace.WriteLine(exc.ToString());
            }

		}
		#endregion

	} //subclass PlugInModule_SBOX_M_Options_Dlg
} // namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
