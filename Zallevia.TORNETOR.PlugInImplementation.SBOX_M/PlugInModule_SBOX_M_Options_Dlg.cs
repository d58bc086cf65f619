/*
 * Shows and edits the plug-in's global preferences in a modal form: the record-archive limit and
 * its delete action, auto save and auto export, the information service level, the log file and
 * the e-mail notification settings. The constructor builds the controls and then replaces every
 * caption through Translate. The Load handler copies Preferences into the controls. The OK handler
 * validates the archive limit before writing every control back into Preferences in one pass.
 * UpdateEnableControls reruns whenever a service radio button or the e-mail checkbox changes, so
 * the log and e-mail controls are enabled only when a service level other than Off is chosen.
 * Resetting known devices changes Preferences at once, while the test e-mail only borrows them and
 * puts the old values back afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Summary for PlugInModule_SBOX_M_Options.
	/// </summary>
	public class PlugInModule_SBOX_M_Options_Dlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button		m_oBtnOKClose;
		private System.Windows.Forms.Button		m_oBtnCancel;
		/// <summary>
		/// Despite its prefix this is a Label, docked to the top edge as a read-only info banner.
		/// </summary>
		private System.Windows.Forms.Label		m_oTbInfo;
		private System.Windows.Forms.Label      m_oLblEMailAddress;
		private System.Windows.Forms.TextBox	m_oTbEMailAddress;
		private System.Windows.Forms.CheckBox	m_oChbAutoSaveAfterRecord;
		private System.Windows.Forms.Button m_oBtnResetKnownDevices;
		private System.Windows.Forms.Label m_oLblResetKnownDevices;
		private System.Windows.Forms.Label	m_oLblEMailServer;
		private System.Windows.Forms.TextBox	m_oTbEMailServer;
		private System.Windows.Forms.Button m_oBtnTestEMail;
		private System.Windows.Forms.CheckBox m_oChbBInformationService_SendEMailNotification;
		private System.Windows.Forms.GroupBox	m_oGrpBInformationService;
		/// <summary>
		/// The three service radio buttons share one GroupBox; their CheckedChanged handlers also
		/// clear each other and refresh the enable state.
		/// </summary>
		private System.Windows.Forms.RadioButton		m_oRdoBInformationService_Off;
		private System.Windows.Forms.RadioButton		m_oRdoBInformationService_Basic;
		private System.Windows.Forms.RadioButton		m_oRdoBInformationService_Extended;
		private System.Windows.Forms.CheckBox	m_oChbBInformationService_WriteLogFile;
		private System.Windows.Forms.CheckBox m_oChbAutoExportAfterRecord;
		private System.Windows.Forms.Button m_oBtnExportProperties;
		private System.Windows.Forms.GroupBox m_oGrpBRecordControl;
		private System.Windows.Forms.TextBox m_oTbRecordArchive_MaxNumArchives;
		private System.Windows.Forms.Label m_oLblRecordArchive_MaxNumArchives;
		/// <summary>
		/// Checked maps to RecordArchive_MaxNumArchives_Action 1, unchecked to 0, both on load and
		/// on save.
		/// </summary>
		private System.Windows.Forms.CheckBox m_oChBRecordArchive_MaxNumArchives_ActionDelete;
		/// <summary>
		/// Set only in the constructor and checked there for null, so every handler can dereference
		/// it; it supplies Preferences, translations and the help and e-mail hooks.
		/// </summary>
		private PlugInModule_SBOX_M				m_oPlugInModule;
		/// <summary>
		/// Not assigned anywhere in InitializeComponent here, so it stays null and Dispose skips
		/// it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="oPlugInModule">Pointer to plug-in instance</param>
		public PlugInModule_SBOX_M_Options_Dlg(PlugInModule_SBOX_M oPlugInModule)
		{
			// Throwing here, before InitializeComponent, means no half-built form exists without a
			// plug-in to read preferences from.
			if (oPlugInModule == null) throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "PlugInModule_SBOX_M_Options_Dlg(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;

			// Controls must exist before help support is attached and before Translate overwrites
			// their designer captions.
			InitializeComponent();
			m_oPlugInModule.AddHelpSupport(this);
			Translate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a true disposing call releases managed components; a finalizer call goes
			// straight to the base class.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			// The base Form disposal also disposes the child controls added in
			// InitializeComponent.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			this.m_oTbInfo.Text = "Diese Einstellungen beziehen sich auf das \'SBO..-M Network\' PlugIn und sind für " +
				"alle Projekte gültig.";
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
			this.m_oChBRecordArchive_MaxNumArchives_ActionDelete.Text = "Überwachungsmodus: Lösche älteste Aufnahme automatisch, wenn Anzahl erreicht ist" +
				" (wenn deaktiviert wird der Überwachungsmodus gestoppt).";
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

		
		/// <summary>
		/// Translate all text coming from resources so we can switch language on-the-fly
		/// </summary>
		protected void Translate()
		{
			// Always true given the constructor check, so every caption below is replaced each
			// time this runs.
			if (m_oPlugInModule != null)
			{
				// Each call passes a resource key and a German fallback; whatever Translate
				// returns replaces the designer text, so changes to captions belong in the
				// translation keys rather than in InitializeComponent.
				this.Text = m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.Title", "Eigenschaften des SBO..-M PlugIns");

				m_oTbInfo.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oTbInfo", "Diese Einstellungen beziehen sich auf das 'SBO..-M Network' PlugIn und sind für alle Projekte gültig.");
				m_oLblResetKnownDevices.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblResetKnownDevices", "Liste der bekannten Geräte und Passwörter zurücksetzen");

				m_oGrpBRecordControl.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oGrpBRecordControl", "Aufnahmesteuerung - Aktionen nach Herunterladen einer Aufnahme");
				m_oChbAutoSaveAfterRecord.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbAutoSaveAfterRecord", "Projekt automatisch speichern");
				// The fallback here differs from the designer caption, so the text users see comes
				// from this call, not from the designer.
				m_oChbAutoExportAfterRecord.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbAutoExportAfterRecord", "Projekt automatisch exportieren");
				m_oBtnExportProperties.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnExportProperties", "Eigenschaften");
				m_oLblRecordArchive_MaxNumArchives.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblRecordArchive_MaxNumArchives", "Lösche / stoppe ab Anzahl Aufnahmen:");
				m_oChBRecordArchive_MaxNumArchives_ActionDelete.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChBRecordArchive_MaxNumArchives_ActionDelete", "Überwachungsmodus: Lösche älteste Aufnahme automatisch, wenn Anzahl erreicht ist (wenn deaktiviert wird der Überwachungsmodus gestoppt).");
	

				m_oBtnResetKnownDevices.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnResetKnownDevices", "Zurücksetzen");

				m_oGrpBInformationService.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oGrpBInformationService", "Informations-Dienst");
				m_oRdoBInformationService_Off.Text =
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Off", "Aus");
				m_oRdoBInformationService_Basic.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Basic", "Informiere nach Herunterladen einer Aufnahme");
				m_oRdoBInformationService_Extended.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oRdoBInformationService_Extended", "Informiere über Programm-Start/Stop, Störungen und Aufnahmen");
				m_oChbBInformationService_WriteLogFile.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_WriteLogFile", "Speichere Informationen in Log-File");
				m_oChbBInformationService_SendEMailNotification.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oChbBInformationService_SendEMailNotification", "Sende Informationen als Email Benachrichtigung");
				m_oLblEMailAddress.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailAddress", "Email Adresse");
				m_oLblEMailServer.Text = 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oLblEMailServer", "Email Server (SMTP)");
				m_oBtnTestEMail.Text =
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.m_oBtnTestEMail", "Email testen");

				// OK and Cancel use shared DialogTitle keys instead of keys scoped to this dialog.
				m_oBtnOKClose.Text =
					m_oPlugInModule.Translate("DialogTitle.OK", "OK");
				m_oBtnCancel.Text =
					m_oPlugInModule.Translate("DialogTitle.Cancel", "Abbrechen");
			}
		}


		/// <summary>
		/// OnBnClickedBtnCancel callback
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oBtnCancel_Click(object sender, System.EventArgs e)
		{
			// The designer already marks this button as the form's CancelButton with
			// DialogResult.Cancel; setting it again and closing gives the same result on a direct
			// click and on Escape.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// OnBnClickedBtnOKClose callback
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e)
		{
			// Stays true when Preferences is null, so the dialog then closes with OK without
			// storing anything.
			bool bSuccessOverall = true;

			if (m_oPlugInModule.Preferences != null)
			{
				// Starting from the stored value means a failed parse leaves this at the old
				// limit, but bSuccessOverall is already false, so nothing is stored either way.
				int iRecordArchive_MaxNumArchives = m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives;
				try
				{
					// Empty text and non-numbers throw a FormatException, and numbers beyond the
					// Int32 range throw an OverflowException; the catch handles both. For example,
					// "abc" lands in the catch, while "0" parses and is then refused by the range
					// test.
					iRecordArchive_MaxNumArchives = Convert.ToInt32(m_oTbRecordArchive_MaxNumArchives.Text);
				}
				catch
				{
					MessageBox.Show(
						m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.RecordArchive_MaxNumArchives_Error", "Die Zahl für 'Maximale Anzahl an Aufnahmen im Aufnahmearchiv' ist nicht gültig.\r\nZulässige Werte sind 1 bis 1000."), 
						m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					bSuccessOverall = false;
				}
				// The accepted range is 1 to 1024 inclusive: "1024" is stored and "1025" is
				// refused.
				if (iRecordArchive_MaxNumArchives < 1 || iRecordArchive_MaxNumArchives > 1024)
				{
					MessageBox.Show(
						m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.RecordArchive_MaxNumArchives_Error", "Die Zahl für 'Maximale Anzahl an Aufnahmen im Aufnahmearchiv' ist nicht gültig.\r\nZulässige Werte sind 1 bis 1000."), 
						m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					bSuccessOverall = false;
				}

				// A refused value stores nothing: the dialog stays open, and Cancel leaves the
				// preferences as they were.
				if (bSuccessOverall == false)
					return;
				// Reached only after validation, so the archive limit and all the settings below
				// are written together or not at all.
				m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives = iRecordArchive_MaxNumArchives;

				// Any checked state stores 1. A stored value other than 0 or 1 (say 2) loads as
				// checked and is saved back as 1.
				if (m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked == true)
					m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action = 1;
				else
					m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action = 0;

				m_oPlugInModule.Preferences.AutoSave = m_oChbAutoSaveAfterRecord.Checked;
				m_oPlugInModule.Preferences.AutoExport = m_oChbAutoExportAfterRecord.Checked;
				// If none of the three is checked (possible when the loaded type matched none of
				// them), no branch runs and the stored type is kept.
				if (m_oRdoBInformationService_Off.Checked == true)
					m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.Off;
				else if (m_oRdoBInformationService_Basic.Checked == true)
					m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.Recorded;
				else if (m_oRdoBInformationService_Extended.Checked == true)
					m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.ProgramStartStop;
				// Values are stored even when their controls are disabled, because
				// UpdateEnableControls changes only Enabled and never Checked or Text.
				m_oPlugInModule.Preferences.UserInformationService_WriteLogFile = m_oChbBInformationService_WriteLogFile.Checked;
				m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
				m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = m_oTbEMailAddress.Text;
				m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = m_oTbEMailServer.Text;
			}

			// False only after a validation return, which already left the method, so in practice
			// this closes whenever the method gets this far.
			if (bSuccessOverall == true)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		/// <summary>
		/// OnLoad event
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void PlugInModule_SBOX_M_Options_Dlg_Load(object sender, System.EventArgs e)
		{
			// With no Preferences the controls keep their designer defaults and
			// UpdateEnableControls is not run here.
			if (m_oPlugInModule.Preferences != null)
			{
				// The number is shown as plain text; it is parsed back only on OK.
				m_oTbRecordArchive_MaxNumArchives.Text = m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives.ToString();
				// Only exactly 0 means unchecked; every other value checks the box.
				if (m_oPlugInModule.Preferences.RecordArchive_MaxNumArchives_Action == 0)
					m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked = false;
				else
					m_oChBRecordArchive_MaxNumArchives_ActionDelete.Checked = true;

				m_oChbAutoSaveAfterRecord.Checked = m_oPlugInModule.Preferences.AutoSave;
				m_oChbAutoExportAfterRecord.Checked = m_oPlugInModule.Preferences.AutoExport;
				// Clearing all three first leaves none selected when the stored type is none of
				// Off, Recorded or ProgramStartStop, for example ProgramDiagnosis.
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Basic.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
				// Setting a radio button here fires its CheckedChanged handler, which already
				// refreshes the enable state once before the explicit call below.
				if (m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Off)
					m_oRdoBInformationService_Off.Checked = true;
				else if (m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.Recorded)
					m_oRdoBInformationService_Basic.Checked = true;
				else if (m_oPlugInModule.Preferences.UserInformationServiceType == eUserInformationServiceType.ProgramStartStop)
					m_oRdoBInformationService_Extended.Checked = true;
				m_oChbBInformationService_WriteLogFile.Checked = m_oPlugInModule.Preferences.UserInformationService_WriteLogFile;
				m_oChbBInformationService_SendEMailNotification.Checked = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
				m_oTbEMailAddress.Text = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
				m_oTbEMailServer.Text = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

				// Needed after all values are loaded, since the e-mail checkbox and radio states
				// decide which controls are enabled.
				UpdateEnableControls();
			}
		}

		/// <summary>
		/// Update control enables
		/// </summary>
		protected void UpdateEnableControls()
		{
			// Example: Basic selected with e-mail unchecked enables the log and e-mail checkboxes
			// but disables the address, the server and the Test button.
			if (m_oRdoBInformationService_Off.Checked == false)
			{
				m_oChbBInformationService_WriteLogFile.Enabled = true;
				m_oChbBInformationService_SendEMailNotification.Enabled = true;
				// The address, the server and the Test button follow the e-mail checkbox only
				// while a service level other than Off is active.
				if (m_oChbBInformationService_SendEMailNotification.Checked == true)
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
				// With Off selected, all five information-service controls are disabled whatever
				// the e-mail checkbox says.
				m_oChbBInformationService_WriteLogFile.Enabled = false;
				m_oChbBInformationService_SendEMailNotification.Enabled = false;
				m_oTbEMailAddress.Enabled = false;
				m_oTbEMailServer.Enabled = false;
				m_oBtnTestEMail.Enabled = false;
			}
		}


		/// <summary>
		/// OnBnClickedBtnResetKnownDevices event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oBtnResetKnownDevices_Click(object sender, System.EventArgs e)
		{
			// Does nothing, and asks nothing, when there are no Preferences.
			if (m_oPlugInModule.Preferences != null)
			{
				DialogResult oRet = MessageBox.Show(
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning", "Liste der bekannten Geräte wirklich zurücksetzen ?\r\nBekannte Geräte und Passwörter gehen dabei verloren"), 
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.ResetKnownDevicesWarning_DlgTitle", "Liste der bekannten Geräte zurücksetzen"),
					MessageBoxButtons.YesNo); 
				// Only an explicit Yes resets; the list is cleared at once on Preferences, not
				// deferred to OK, and the Cancel handler restores nothing.
				if (oRet == DialogResult.Yes)
					m_oPlugInModule.Preferences.ResetKnownDeviceList();
			}
		}

		/// <summary>
		/// OnBnClickedBtnTestEMail event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oBtnTestEMail_Click(object sender, System.EventArgs e)
		{
			// The four values the test temporarily overwrites are saved first so they can be put
			// back afterwards.
			eUserInformationServiceType eInformationServiceType_Last = m_oPlugInModule.Preferences.UserInformationServiceType;
			bool bSendNotificationEMail_Last = m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail;
			string strNotificationEMailAddress_Last = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress;
			string strNotificationEMailServer_Last = m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer;

			// The test runs with the unsaved text from the form, so the user can try an address
			// and server before pressing OK.
			m_oPlugInModule.Preferences.UserInformationServiceType = eUserInformationServiceType.ProgramDiagnosis;
			m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = m_oChbBInformationService_SendEMailNotification.Checked;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = m_oTbEMailAddress.Text;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = m_oTbEMailServer.Text;

			string strBody = m_oPlugInModule.Translate("InformationService.SendTestEMail", "Test-Email wurde gesendet");
			string strSubject = m_oPlugInModule.Translate("InformationService.TestEMail", "Test-Email");
			// The subject text is also passed as the destination argument.
			string strDesination = strSubject;
			// The boolean result of the send only selects which message box is shown; both paths
			// continue to the restore step.
			if (m_oPlugInModule.UserInformationService_Write(eUserInformationServiceType.ProgramDiagnosis, strBody, strSubject, strDesination, null) == true)
				MessageBox.Show(
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.TestMailSuccess", "Die Test eMail wurde erfolgreich gesendet"), 
					m_oPlugInModule.Translate("DialogTitle.Result", "Ergebnis"),
					MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show(
					m_oPlugInModule.Translate("PlugInModule_SBOX_M_Options_Dlg.TestMailError1", "Die Test eMail konnte nicht gesendet werden"), 
					m_oPlugInModule.Translate("DialogTitle.Error", "Fehler"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);

			// Restoring after the message box keeps the test from changing the stored preferences;
			// only OK stores the form's e-mail settings.
			m_oPlugInModule.Preferences.UserInformationServiceType = eInformationServiceType_Last;
			m_oPlugInModule.Preferences.UserInformationService_SendNotificationEMail = bSendNotificationEMail_Last;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailAddress = strNotificationEMailAddress_Last;
			m_oPlugInModule.Preferences.UserInformationService_NotificationEMailServer = strNotificationEMailServer_Last;
		}


		/// <summary>
		/// OnInformationService Off checked event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oRdoBInformationService_Off_CheckedChanged(object sender, System.EventArgs e)
		{
			// Acts only on the button that became checked; the handler for a button being cleared
			// just refreshes the enable state.
			if (m_oRdoBInformationService_Off.Checked == true)
			{
				// Clearing the others raises their own CheckedChanged handlers, which find Checked
				// false and only call UpdateEnableControls.
				m_oRdoBInformationService_Basic.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
			}
			UpdateEnableControls();
		}

		/// <summary>
		/// OnInformationService Basic checked event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oRdoBInformationService_Basic_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_oRdoBInformationService_Basic.Checked == true)
			{
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Extended.Checked = false;
			}
			UpdateEnableControls();
		}

		/// <summary>
		/// OnInformationService Extended checked event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oRdoBInformationService_Extended_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_oRdoBInformationService_Extended.Checked == true)
			{
				m_oRdoBInformationService_Off.Checked = false;
				m_oRdoBInformationService_Basic.Checked = false;
			}
			UpdateEnableControls();
		}

		/// <summary>
		/// On send notification EMail checked event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oChbBInformationService_SendEMailNotification_CheckedChanged(object sender, System.EventArgs e)
		{
			// The e-mail checkbox has no stored effect here; it only decides whether the address,
			// the server and the Test button are enabled.
			UpdateEnableControls();
		}


		/// <summary>
		/// OnBnClickedBtnExportProperties event handler
		/// </summary>
		/// <param name="sender">Pointer to sender of call back event</param>
		/// <param name="e">Pointer to event arguments</param>
		private void m_oBtnExportProperties_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Opens the export settings as a nested modal dialog over this one, with the
				// arguments shown.
				ExportProperties_Dlg dlg = new ExportProperties_Dlg(m_oPlugInModule, null, false, false, 0.0);
				dlg.ShowDialog();
			}
			catch(Exception ex)
			{
				// Any exception from building or showing the export dialog is written to the trace
				// output and swallowed, so the options dialog stays open and usable.
				Trace.WriteLine(ex.ToString());
			}

		}
	}
}
