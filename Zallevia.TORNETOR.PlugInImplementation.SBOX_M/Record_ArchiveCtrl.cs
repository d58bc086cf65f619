/*
 * Shows the archived multi-sequences of the plug-in module as a four-column list under a toolbar
 * of record actions, and keeps the list, the button states and the module's selected sequence in
 * step. Toolbar clicks, list events and parent tab events call into the module, then come back
 * through DisplayUpdateControls. That method sets which buttons are enabled and then runs
 * UpdateLstbRecordList_Worker, which reconciles the rows with the module's MultiSequenzArchive.
 * Two flags, read and written under lock(this), guard re-entry: one stops nested list rebuilds and
 * the other mutes the selection handler while the code changes the list itself. Handlers on the
 * parent and the module are attached on Load and detached on an explicit Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Derives from TabPage_BasicCtrl and uses its inherited m_oPlugInModule field, its
	/// PlugInModule property and its tab-page and device hooks, which are overridden further down.
	/// </summary>
	public class Record_ArchiveCtrl : Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TabPage_BasicCtrl
	{
		private System.ComponentModel.IContainer components;
		#region Variablen
		/// <summary>
		/// True while UpdateLstbRecordList_Worker runs. Both list-update entry points test it under
		/// lock(this) and return at once, so a call that arrives during a rebuild is dropped, not
		/// queued.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;
		/// <summary>
		/// When false, m_oLstVArchiveList_SelectedIndexChanged returns immediately. Code that adds,
		/// removes or deletes rows clears it first, so its own changes are not pushed into the
		/// module as a user selection.
		/// </summary>
		protected bool m_bUpdateSelectedIndexChanged_Enable = true;
		private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
		/// <summary>
		/// The toolbar buttons are told apart in m_oToolBar_ButtonClick by object reference, not by
		/// Name or Text.
		/// </summary>
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnOpenRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnPropertiesRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteRecord;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnDeleteAllRecords;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnCopy;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnReactivate;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnImport;
		private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named m_oBtnExportRecord;
		/// <summary>
		/// Each row's Tag holds the MultiSequenz it shows. Sub-items 0 to 3 hold the name, the
		/// first record time, the last record time and the remark, matching the four columns.
		/// </summary>
		private System.Windows.Forms.ListView m_oLstVArchiveList;
		private System.Windows.Forms.ColumnHeader m_oColRecordName;
		private System.Windows.Forms.ColumnHeader m_oColStart;
		private System.Windows.Forms.ColumnHeader m_oColStop;
		private System.Windows.Forms.ColumnHeader m_oColRemarks;
		#endregion Variablen

		/// <summary>
		/// Leaves the module null, so LoadPreferences and SavePreferences return early and no help
		/// support is added. The Name values are set after InitializeComponent because it gives
		/// every button an empty Name.
		/// </summary>
		public Record_ArchiveCtrl() { m_oPlugInModule = null; InitializeComponent(); m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord"; m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords"; m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord"; m_oBtnOpenRecord.Name = "m_oBtnOpenRecord"; m_oBtnReactivate.Name = "m_oBtnReactivate"; m_oBtnCopy.Name = "m_oBtnCopy"; m_oBtnImport.Name = "m_oBtnImport"; m_oBtnExportRecord.Name = "m_oBtnExportRecord"; }

		public Record_ArchiveCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
			// Fails before any control is built, so a control made through this constructor starts
			// with a module; the toolbar actions call the module without null checks.
			if (oPlugInModule == null) { throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Record_ArchiveCtrl(): Contructor was called with null reference"); }
			m_oPlugInModule = oPlugInModule;

			InitializeComponent();
			m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord"; 
			m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords"; 
			m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord"; 
			m_oBtnOpenRecord.Name = "m_oBtnOpenRecord"; 
			m_oBtnReactivate.Name = "m_oBtnReactivate"; 
			m_oBtnCopy.Name = "m_oBtnCopy"; 
			m_oBtnImport.Name = "m_oBtnImport"; 
			m_oBtnExportRecord.Name = "m_oBtnExportRecord";

			m_oPlugInModule.AddHelpSupport(this);
		}

		/// <summary>
		/// The finalizer calls Dispose(false), which detaches no events. An explicit Dispose first
		/// detaches events from the parent and the module, then drops the module reference last,
		/// because RemoveEventHandlers needs it.
		/// </summary>
		~Record_ArchiveCtrl()
		{
			Dispose(false);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) RemoveEventHandlers();
			// components owns the toolbar ImageList, which was created with it as its container,
			// so disposing it also releases the images.
			if (disposing && (components != null) ) { components.Dispose(); }
			base.Dispose(disposing);
			m_oPlugInModule = null;
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Record_ArchiveCtrl));
			this.m_oImgLstToolbar = new System.Windows.Forms.ImageList(this.components);
			this.m_oToolBar = new System.Windows.Forms.ToolBar();
			this.m_oBtnOpenRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnPropertiesRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnDeleteAllRecords = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnCopy = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnReactivate = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnImport = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oBtnExportRecord = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.ToolBarButton_Named();
			this.m_oLstVArchiveList = new System.Windows.Forms.ListView();
			this.m_oColRecordName = new System.Windows.Forms.ColumnHeader();
			this.m_oColStart = new System.Windows.Forms.ColumnHeader();
			this.m_oColStop = new System.Windows.Forms.ColumnHeader();
			this.m_oColRemarks = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// m_oImgLstToolbar
			// 
			this.m_oImgLstToolbar.ImageSize = new System.Drawing.Size(40, 25);
			this.m_oImgLstToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstToolbar.ImageStream")));
			this.m_oImgLstToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// m_oToolBar
			// 
			this.m_oToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.m_oBtnOpenRecord,
																						  this.m_oBtnPropertiesRecord,
																						  this.m_oBtnDeleteRecord,
																						  this.m_oBtnDeleteAllRecords,
																						  this.m_oBtnCopy,
																						  this.m_oBtnReactivate,
																						  this.m_oBtnImport,
																						  this.m_oBtnExportRecord});
			this.m_oToolBar.ButtonSize = new System.Drawing.Size(100, 45);
			this.m_oToolBar.Divider = false;
			this.m_oToolBar.DropDownArrows = true;
			this.m_oToolBar.ImageList = this.m_oImgLstToolbar;
			this.m_oToolBar.Location = new System.Drawing.Point(0, 0);
			this.m_oToolBar.Name = "m_oToolBar";
			this.m_oToolBar.ShowToolTips = true;
			this.m_oToolBar.Size = new System.Drawing.Size(640, 49);
			this.m_oToolBar.TabIndex = 0;
			this.m_oToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.m_oToolBar_ButtonClick);
			// 
			// m_oBtnOpenRecord
			// 
			this.m_oBtnOpenRecord.ImageIndex = 0;
			this.m_oBtnOpenRecord.Name = "";
			this.m_oBtnOpenRecord.Text = "Öffnen";
			// 
			// m_oBtnPropertiesRecord
			// 
			this.m_oBtnPropertiesRecord.ImageIndex = 1;
			this.m_oBtnPropertiesRecord.Name = "";
			this.m_oBtnPropertiesRecord.Text = "Eigenschaften";
			// 
			// m_oBtnDeleteRecord
			// 
			this.m_oBtnDeleteRecord.ImageIndex = 2;
			this.m_oBtnDeleteRecord.Name = "";
			this.m_oBtnDeleteRecord.Text = "Löschen";
			// 
			// m_oBtnDeleteAllRecords
			// 
			this.m_oBtnDeleteAllRecords.ImageIndex = 3;
			this.m_oBtnDeleteAllRecords.Name = "";
			this.m_oBtnDeleteAllRecords.Text = "Alle löschen";
			// 
			// m_oBtnCopy
			// 
			this.m_oBtnCopy.ImageIndex = 6;
			this.m_oBtnCopy.Name = "";
			this.m_oBtnCopy.Text = "Kopieren";
			// 
			// m_oBtnReactivate
			// 
			this.m_oBtnReactivate.ImageIndex = 4;
			this.m_oBtnReactivate.Name = "";
			this.m_oBtnReactivate.Text = "Reaktivieren";
			// 
			// m_oBtnImport
			// 
			this.m_oBtnImport.ImageIndex = 7;
			this.m_oBtnImport.Name = "";
			this.m_oBtnImport.Text = "Importieren";
			// 
			// m_oBtnExportRecord
			// 
			this.m_oBtnExportRecord.ImageIndex = 5;
			this.m_oBtnExportRecord.Name = "";
			this.m_oBtnExportRecord.Text = "Exportieren";
			// 
			// m_oLstVArchiveList
			// 
			this.m_oLstVArchiveList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								 this.m_oColRecordName,
																								 this.m_oColStart,
																								 this.m_oColStop,
																									this.m_oColRemarks});
			this.m_oLstVArchiveList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_oLstVArchiveList.FullRowSelect = true;
			this.m_oLstVArchiveList.GridLines = true;
			this.m_oLstVArchiveList.HideSelection = false;
			this.m_oLstVArchiveList.Location = new System.Drawing.Point(0, 49);
			this.m_oLstVArchiveList.Name = "m_oLstVArchiveList";
			this.m_oLstVArchiveList.Size = new System.Drawing.Size(640, 319);
			this.m_oLstVArchiveList.TabIndex = 1;
			this.m_oLstVArchiveList.View = System.Windows.Forms.View.Details;
			this.m_oLstVArchiveList.DoubleClick += new System.EventHandler(this.m_oLstVArchiveList_DoubleClick);
			this.m_oLstVArchiveList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_oLstVArchiveList_KeyUp);
			this.m_oLstVArchiveList.SelectedIndexChanged += new System.EventHandler(this.m_oLstVArchiveList_SelectedIndexChanged);
			// 
			// m_oColRecordName
			// 
			this.m_oColRecordName.Text = "Name";
			this.m_oColRecordName.Width = 170;
			// 
			// m_oColStart
			// 
			this.m_oColStart.Text = "Start";
			this.m_oColStart.Width = 170;
			// 
			// m_oColStop
			// 
			this.m_oColStop.Text = "Stop";
			this.m_oColStop.Width = 170;
			// 
			// m_oColRemarks
			// 
			this.m_oColRemarks.Text = "Bemerkungen";
			this.m_oColRemarks.Width = 120;
			// 
			// Record_ArchiveCtrl
			// 
			this.AutoScroll = true;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_oLstVArchiveList,
																		  this.m_oToolBar});
			this.Name = "Record_ArchiveCtrl";
			this.Size = new System.Drawing.Size(640, 368);
			this.Load += new System.EventHandler(this.Record_ArchiveCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Record_ArchiveCtrl_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion
		///<summary>
		/// Fügt die Eventhandler hinzu
		///</summary>
		public void AddEventHandlers()
		{
			// Removing first keeps repeated calls from stacking subscriptions. Without it, a
			// second call would make each handler run twice per event.
			RemoveEventHandlers();
			if (this.Parent != null)
			{
				EventInfo info = null;
				// The parent's type is not fixed at compile time, so its events are looked up by
				// name through reflection. A parent that lacks one of the three events is skipped
				// silently.
				info = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (info != null)
					info.AddEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));
				info = this.Parent.GetType().GetEvent("TabPageSelected");
				if (info != null)
					info.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));
				info = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (info != null)
					info.AddEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));
			}
			if (m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
		}

		///<summary>
		/// Entfernt die Eventhandler
		///</summary>
		public void RemoveEventHandlers()
		{
			if (this.Parent != null)
			{
				EventInfo info = null;
				info = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if (info != null)
					info.RemoveEventHandler(this.Parent, new EventHandler(this.OnSelectedIndexChanged));
				info = this.Parent.GetType().GetEvent("TabPageSelected");
				if (info != null)
					info.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageSelected));
				info = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if (info != null)
					info.RemoveEventHandler(this.Parent, new EventHandler(this.OnTabPageDeSelected));
			}
			if (m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
		}
		///<summary>
		/// Gibt die aktuell ausgewählt MultiSequenz zurück
		///</summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz SelectedMultiSequenz
		{
			get
			{
				// Returns null when the module or its archive is missing, so every caller checks
				// the result before using it.
				if (this.PlugInModule != null && this.PlugInModule.MultiSequenzArchive != null)
					return this.PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
				return null;
			}
		}

		#region Update Control
		/// <summary>
		/// Subscribed to the module's LanguageChanged in AddEventHandlers. It re-translates the
		/// texts and refreshes the buttons and the list through Translate.
		/// </summary>
		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}
		///<summary>
		/// Wird aufgerufen, wenn diese Seite im Tab-Steuerelement Aktive wird
		///</summary>
		protected override void OnTabPageSelected(Object sender, System.EventArgs e)
		{
			// Brings the list in line with the module's selected sequence when the page is shown.
			// If no row matches, the list selection is left unchanged.
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = this.SelectedMultiSequenz;
			if (oMultiSequenz != null)
			{
				int iCount = m_oLstVArchiveList.Items.Count;
				ListViewItem oListViewItem = null;
				// Matches rows by reference on Tag and stops at the first hit. Example: with three
				// rows and the module's selection on the second, the loop ends after i = 1 and
				// selects that row. Setting Selected adds to any existing selection rather than
				// replacing it.
				for (int i = 0; i < iCount && oListViewItem == null; i++)
				{
					ListViewItem oCurrentListViewItem = m_oLstVArchiveList.Items[i];
					if (oCurrentListViewItem != null && oCurrentListViewItem.Tag != null && oCurrentListViewItem.Tag == oMultiSequenz)
						oListViewItem = oCurrentListViewItem;
				}
				if (oListViewItem != null)
					oListViewItem.Selected = true;
			}
			base.OnTabPageSelected(sender, e);
		}
		/// <summary>
		/// Each lookup passes a key and the German fallback text, the same text InitializeComponent
		/// shows before the first translation.
		/// </summary>
		protected void Translate()
		{
			if (this.PlugInModule != null)
			{
				m_oBtnDeleteRecord.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnDeleteRecord", "Löschen");
				m_oBtnDeleteAllRecords.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnDeleteAllRecords", "Alle löschen");
				m_oBtnPropertiesRecord.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnPropertiesRecord", "Eigenschaften");
				m_oBtnOpenRecord.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnOpenRecord", "Öffnen");
				m_oBtnReactivate.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnReactivate", "Reaktivieren");
				m_oBtnCopy.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnCopy", "Kopieren");
				m_oBtnImport.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnImport", "Importieren");
				m_oBtnExportRecord.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnExportRecord", "Exportieren");
				// Laid out again so the toolbar shows the new button texts.
				m_oToolBar.PerformLayout();

				m_oColRecordName.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oColRecordName", "Name");
				m_oColStart.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oColStart", "Start");
				m_oColStop.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oColStop", "Stop");
				m_oColRemarks.Text = this.PlugInModule.Translate("Record_ArchiveCtrl.m_oColRemarks", "Bemerkungen");
				// Button states and the list are refreshed last, after all the texts are set.
				DisplayUpdateControls();
			}
		}

		/// <summary>
		/// Finds the clicked button by comparing e.Button with each button field. Reactivate,
		/// Import and Export return early. Every other branch ends in DisplayUpdateControls,
		/// including branches where the guard failed and nothing changed.
		/// </summary>
		private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{			
			if (e.Button == m_oBtnOpenRecord)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = this.SelectedMultiSequenz;
				// Open needs a selected sequence; with none, the click does nothing.
				if (oMultiSequenz != null)
					m_oPlugInModule.TabCtrl_Manager.SelectPage(oMultiSequenz);
			}
			else if (e.Button == m_oBtnDeleteRecord)
			{
				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, this.PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"), this.PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"), MessageBoxButtons.YesNo))
				{
					// Mutes the selection handler so rows disappearing during the deletes do not
					// write a partial selection into the module.
					lock(this) { m_bUpdateSelectedIndexChanged_Enable = false; }
					m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
					// The selection is copied to an array first, so the loop works on a fixed
					// snapshot even if the list changes while records are deleted.
					ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
					int iCount = selectedItems.Length - 1;
					for(int i = iCount; i >= 0; i--)
					{
						ListViewItem listViewItem = selectedItems[i];
						if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)
							DeleteArchive((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag));
					}
					// The layout is resumed before UpdateControls, so the module refreshes after
					// all deletions are done.
					m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
					m_oPlugInModule.UpdateControls();
					lock(this) { m_bUpdateSelectedIndexChanged_Enable = true; }
				}
			}
			else if (e.Button == m_oBtnDeleteAllRecords)
			{
				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, this.PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"), this.PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"), MessageBoxButtons.YesNo))
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
					if (oMultiSequenzList != null)
					{
						lock(this) { m_bUpdateSelectedIndexChanged_Enable = false; }
						// Deleting everything also suspends the tree manager, unlike the
						// single-delete path, which suspends only the tab manager.
						m_oPlugInModule.TreeCtrl_Manager.SuspendLayout();
						m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
						// Walks from the last index down because DeleteArchive removes each entry
						// from this same list. Example: with 3 entries, i runs 2, 1, 0, and each
						// index is still valid when it is used; counting up would skip entries.
						int iCount = oMultiSequenzList.Count - 1;
						for(int i = iCount; i >= 0; i--)
							DeleteArchive(oMultiSequenzList[i]);
						m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
						m_oPlugInModule.TreeCtrl_Manager.ResumeLayout();
						m_oPlugInModule.UpdateControls();
						lock(this) { m_bUpdateSelectedIndexChanged_Enable = true; }
					}
				}
			}
			else if (e.Button == m_oBtnCopy)
			{
				lock(this) { m_bUpdateSelectedIndexChanged_Enable = false; }
				m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
				ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
				// Copies run in selection order. CopyArchive calls UpdateControls after each copy,
				// and one more UpdateControls follows the loop.
				for(int i = 0; i < selectedItems.Length; i++)
				{
					ListViewItem listViewItem = selectedItems[i];
					if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)
						CopyArchive((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag));
				}
				m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
				m_oPlugInModule.UpdateControls();
				lock(this) { m_bUpdateSelectedIndexChanged_Enable = true; }
			}
			else if (e.Button == m_oBtnPropertiesRecord)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz multiSequenze = this.SelectedMultiSequenz;
				if (multiSequenze != null)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzProperty_Dlg oMultiSequenzPropertyDlg = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzProperty_Dlg(multiSequenze);
					// The old name is kept so SetArchiveName runs only if the dialog returns OK
					// and the name it edited on the object actually changed.
					string archivename = multiSequenze.MultiSequenzName;
					DialogResult result = oMultiSequenzPropertyDlg.ShowDialog();
					if (result == DialogResult.OK && archivename != multiSequenze.MultiSequenzName)
						m_oPlugInModule.SetArchiveName(multiSequenze, multiSequenze.MultiSequenzName);
				}
			}
			else if (e.Button == m_oBtnReactivate)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz multiSequenze = this.SelectedMultiSequenz;
				if (multiSequenze != null)
				{
					m_oPlugInModule.ReactivateMultiSequenz(multiSequenze);
					m_oPlugInModule.UpdateControls();
				}
				return;
			}
			else if (e.Button == m_oBtnImport)
			{
				m_oPlugInModule.ImportProject();
				m_oPlugInModule.UpdateControls();
				return;
			}
			else if (e.Button == m_oBtnExportRecord)
			{
				// With no selection, the export dialog opens without a sequence. Any exception
				// from it is only written to the trace.
				if (m_oLstVArchiveList.SelectedItems.Count == 0)
				{
					try
					{
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg oExportProperties_Dlg = new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg(m_oPlugInModule, null, false, false, 0);
						oExportProperties_Dlg.ShowDialog();
					}
					catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex.ToString()); }
				}
				else
				{
					// iResult stops the batch loop at the first non-zero Export_Video result.
					// Example: with three rows selected and a non-zero result from the second,
					// rows one and two are exported and the third is not.
					int iResult = 0;
					ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
					for (int i = 0; i < selectedItems.Length && iResult == 0; i++)
					{
						ListViewItem listViewItem = selectedItems[i];
						if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)
						{
							Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag);
							try
							{
								// Reads the live SelectedItems count. A single selection opens the
								// interactive dialog; several selections call Export_Video
								// directly for each sequence instead of ShowDialog.
								if (m_oLstVArchiveList.SelectedItems.Count == 1)
								{
									// Fenster zur Einstellung der Exportparameter ausgeben (nur eins gewählt)
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg oExportProperties_Dlg = 
										new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg(m_oPlugInModule, oMultiSequenz, false, false, 0);
									oExportProperties_Dlg.ShowDialog();
								}
								else
								{
									// Mehrere Aufnahmen, also Export im Batch-Modus
									Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg oBatchExportProperties_Dlg = 
										new Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs.ExportProperties_Dlg(m_oPlugInModule, oMultiSequenz, true, false, 0);
									iResult = oBatchExportProperties_Dlg.Export_Video();
								}
							}
							catch (Exception) { }
						}
					}
				}
				return;
			}
			DisplayUpdateControls();
		}
		
		/// <summary>
		/// Steps run in a fixed order: the module removes the record's controls, the record's data
		/// is deleted, the record leaves the archive list, and only then is it disposed. The wait
		/// cursor is shown meanwhile and then restored.
		/// </summary>
		private void DeleteArchive(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz)
		{
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
			if (oMultiSequenz != null && oMultiSequenzList != null)
			{
				Cursor current = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_oPlugInModule.RemoveArchiveRecordControls(oMultiSequenz);
				oMultiSequenz.DeleteMultiSequenz();
				oMultiSequenzList.Remove(oMultiSequenz);
				oMultiSequenz.Dispose();
				// Forces a full collection after each deletion, so deleting n records runs n
				// collections.
				System.GC.Collect();
				Cursor.Current = current;
			}
		}

		private void CopyArchive(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz)
		{
			if (oMultiSequenz != null)
			{
				Cursor current = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_oPlugInModule.MultiSequence_ArchivateCopy(oMultiSequenz);
				m_oPlugInModule.UpdateControls();
				Cursor.Current = current;
			}
		}

		/// <summary>
		/// When called from another thread, Invoke runs the worker on the control's thread and
		/// blocks until it has finished.
		/// </summary>
		public override void DisplayUpdateControls()
		{
			if (this.InvokeRequired)
				this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else
				DisplayUpdateControls_Worker();
		}

		/// <summary>
		/// Export is always enabled, because with no selection it opens the dialog without a
		/// sequence. Open, Properties and Reactivate need exactly one selected row, while Delete
		/// and Copy need at least one. Example: two selected rows enable Delete and Copy and
		/// disable Open. The states are computed from the list as it stands before the reconcile at
		/// the end.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
			m_oBtnExportRecord.Enabled = true;
			if (m_oLstVArchiveList.Items.Count == 0)
				m_oBtnDeleteAllRecords.Enabled = false;
			else
				m_oBtnDeleteAllRecords.Enabled = true;
			int iSelectedCount = m_oLstVArchiveList.SelectedItems.Count;
			if (iSelectedCount == 1)
			{
				m_oBtnOpenRecord.Enabled = true;
				m_oBtnPropertiesRecord.Enabled = true;
				m_oBtnReactivate.Enabled = true;
			}
			else
			{
				m_oBtnOpenRecord.Enabled = false;
				m_oBtnPropertiesRecord.Enabled = false;
				m_oBtnReactivate.Enabled = false;
			}
			if (iSelectedCount >= 1)
			{
				m_oBtnDeleteRecord.Enabled = true;
				m_oBtnCopy.Enabled = true;
			}
			else
			{
				m_oBtnDeleteRecord.Enabled = false;
				m_oBtnCopy.Enabled = false;
			}
			UpdateLstbRecordList_Worker();
		}

		private void UpdateLstbRecordList()
		{
			// Quick exit while a rebuild is running; the worker repeats the test itself inside its
			// lock.
			lock(this) { if (m_bUpdateLstb_InProgress) return; }
			try
			{
				if (this.InvokeRequired)
					this.Invoke(new MethodInvoker(UpdateLstbRecordList_Worker));
				else
					UpdateLstbRecordList_Worker();
			} catch (Exception ex) { System.Diagnostics.Trace.WriteLine("UpdateLstbRecordList Exception: " + ex.ToString()); }
		}
		#region Update-Control Worker
		protected void UpdateLstbRecordList_Worker()
		{
			// Test and set happen inside one lock, so only one caller enters the rebuild and any
			// other returns without waiting.
			lock(this) { if (m_bUpdateLstb_InProgress) return; m_bUpdateLstb_InProgress = true; }
			try
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenzList archive = m_oPlugInModule.MultiSequenzArchive;
				if (archive != null)
				{
					// Muted for the whole rebuild, because the removals and the selection changes
					// on new rows would otherwise reach the selection handler.
					lock(this) { m_bUpdateSelectedIndexChanged_Enable = false; }
					m_oLstVArchiveList.SuspendLayout();

					//Delete ListBox Items
					bool bUpdate = false;
					// First pass: walks the rows backwards and drops every row whose Tag is no
					// longer in the archive, comparing by reference. Going backwards keeps the
					// lower indices valid after a Remove.
					for(int iItem = m_oLstVArchiveList.Items.Count - 1; iItem >= 0; iItem--)
					{
						ListViewItem oLstBItem = m_oLstVArchiveList.Items[iItem];
						if (oLstBItem != null)
						{
							bool found = false;
							int iMulti = archive.Count;
							for (int iIntern = 0; iIntern < iMulti && !found; iIntern++) if (oLstBItem.Tag == archive[iIntern]) found = true;
							if (!found)
							{
								// The Tag is cleared before the row is removed, so the row no
								// longer points to the sequence.
								oLstBItem.Tag = null;
								if (m_oLstVArchiveList.Items.Contains(oLstBItem))
								{
									m_oLstVArchiveList.Items.Remove(oLstBItem);
									bUpdate = true;
								}
							}
						}
					}
					// Insert ListBox Items and Update Text
					for(int iArchive = 0; iArchive < archive.Count; iArchive++)
					{
						// Second pass: each archive entry either updates its existing row or gets
						// a new one. Null entries are skipped.
						Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz = archive[iArchive];
						if (oMultiSequenz != null)
						{
							bool found = false;
							int iInternCount = m_oLstVArchiveList.Items.Count;
							for (int iListItem = 0; iListItem < iInternCount && !found; iListItem++)
							{
								ListViewItem oListViewItem = m_oLstVArchiveList.Items[iListItem];
								// On a match, each of the four sub-items is rewritten only if its
								// text differs, and missing sub-items are added in column order.
								// bUpdate records whether anything changed.
								if (oListViewItem.Tag == oMultiSequenz)
								{
									found = true;
									if (oListViewItem.SubItems.Count > 0)
									{
										if (oListViewItem.SubItems[0].Text != oMultiSequenz.MultiSequenzName)
										{
											oListViewItem.SubItems[0].Text = oMultiSequenz.MultiSequenzName;
											bUpdate = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzName);
										bUpdate = true;
									}
									if (oListViewItem.SubItems.Count > 1)
									{
										if (oListViewItem.SubItems[1].Text != FormatDateTime(oMultiSequenz.GetRecordData_MinTime()))
										{
											oListViewItem.SubItems[1].Text = FormatDateTime(oMultiSequenz.GetRecordData_MinTime());
											bUpdate = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MinTime()));
										bUpdate = true;
									}
									if (oListViewItem.SubItems.Count > 2)
									{
										if (oListViewItem.SubItems[2].Text != FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()))
										{
											oListViewItem.SubItems[2].Text = FormatDateTime(oMultiSequenz.GetRecordData_MaxTime());
											bUpdate = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()));
										bUpdate = true;
									}
									if (oListViewItem.SubItems.Count > 3)
									{
										if (oListViewItem.SubItems[3].Text != oMultiSequenz.MultiSequenzRemark)
										{
											oListViewItem.SubItems[3].Text = oMultiSequenz.MultiSequenzRemark;
											bUpdate = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzRemark);
										bUpdate = true;
									}
								}
							}
							// A new row clears the current selection and is added selected.
							// Example: if two archive entries have no row, the first is added
							// selected, then the selection is cleared and the second is added
							// selected, so the last new entry in archive order ends up selected.
							if (!found)
							{
								m_oLstVArchiveList.SelectedItems.Clear();
								string strText = oMultiSequenz.MultiSequenzName;
								ListViewItem oListViewItem = new ListViewItem(strText);
								oListViewItem.Tag = oMultiSequenz;
								oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MinTime()));
								oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()));
								oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzRemark);
								oListViewItem.Selected = true;
								m_oLstVArchiveList.Items.Add(oListViewItem);
								bUpdate = true;
							}
						}
					}
					m_oLstVArchiveList.ResumeLayout();
					// Re-enabled before the repaint, so later user clicks reach the selection
					// handler again.
					lock(this) { m_bUpdateSelectedIndexChanged_Enable = true; }
					// Repaints the invalidated parts of the list only when a row or a text
					// actually changed.
					if (bUpdate) m_oLstVArchiveList.Update();
				}
			}
			catch (Exception ex) { System.Diagnostics.Trace.WriteLine("UpdateLstbRecordList_Worker Exception: " + ex.ToString()); m_oLstVArchiveList.ResumeLayout(); }
			finally
			{
				// Cleared in finally so that an exception does not block every later rebuild.
				lock(this) { m_bUpdateLstb_InProgress = false; }
			}
		}
		/// <summary>
		/// Appends the fractional seconds as six digits to the default ToString text, which has
		/// none. Example: a time with 30.1234567 seconds gives the culture's date and time text
		/// followed by ".123456", because the extra digit is cut off, not rounded.
		/// </summary>
		protected string FormatDateTime(System.DateTime oTime) { return oTime.ToString() + "." + oTime.ToString("ffffff"); }
		#endregion Update-Control Worker

		private void Record_ArchiveCtrl_VisibleChanged(object sender, System.EventArgs e)
		{
			// The list is refreshed each time the page becomes visible, so changes made while it
			// was hidden appear; column texts set while hidden (language change) are drawn only after the
			// list's header is redrawn.
			if (this.Visible) { m_oLstVArchiveList.BeginUpdate(); m_oLstVArchiveList.EndUpdate(); DisplayUpdateControls(); }
		}

		/// <summary>
		/// AddEventHandlers runs here, not in the constructor, because it reads Parent, which is
		/// null until the control is added to a container.
		/// </summary>
		private void Record_ArchiveCtrl_Load(object sender, System.EventArgs e)
		{
			Translate();			
			AddEventHandlers();
			DisplayUpdateControls();
		}
		#endregion Update Control
		///<summary>
		/// Wird aufgerufen, wenn ein Gerät zum Netzwerk hinzugefügt wird
		///</summary>
		public override void OnDeviceAddedToNetwork(System.Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			// Device additions and removals refresh only the list; a changed network list also
			// refreshes the buttons.
			UpdateLstbRecordList();
		}

		///<summary>
		/// Wird aufgerufen, wenn sich die Geräteliste geändert hat
		///</summary>
		public override void OnNetworkListChanged(System.Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}

		///<summary>
		/// Wird aufgerufen, wenn ein Gerät gelöscht wird
		///</summary>
		public override void OnDeviceRemovedFromNetwork(System.Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			UpdateLstbRecordList();
		}
		
		private void m_oLstVArchiveList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Same test-and-set pattern: the flag stays cleared while the handler runs, so its
			// module write and the nested DisplayUpdateControls cannot re-enter it.
			lock(this) { if (!m_bUpdateSelectedIndexChanged_Enable) return; m_bUpdateSelectedIndexChanged_Enable = false; }
			try
			{
				bool bFound = false;
				ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
				// Walks the selection from the end and stops at the first row holding a
				// MultiSequenz, so the last one in SelectedItems order becomes current. Example:
				// with rows 1 and 4 selected, row 4's sequence is passed to the module.
				for(int i = selectedItems.Length - 1; i >= 0 && !bFound; i--)
				{
					ListViewItem listViewItem = selectedItems[i];
					if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz && this.PlugInModule != null && this.PlugInModule.MultiSequenzArchive != null)
					{
						bFound = true;
						PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag);
					}
				}
				// Runs even when no row is selected, so the buttons are disabled after the
				// selection is cleared.
				DisplayUpdateControls();
			}
			catch (Exception ex) { System.Diagnostics.Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + ex.ToString()); }
			finally
			{
				lock(this) { m_bUpdateSelectedIndexChanged_Enable = true; }
			}
		}

		private void m_oLstVArchiveList_DoubleClick(object sender, System.EventArgs e)
		{
			bool bFound = false;
			ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
			// Unlike the selection handler, takes the first selected row, makes it current and
			// shows it in both the tab manager and the tree manager.
			for(int i = 0; i < selectedItems.Length && !bFound; i++)
			{
				ListViewItem listViewItem = selectedItems[i];
				if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz && this.PlugInModule != null && this.PlugInModule.MultiSequenzArchive != null)
				{
					bFound = true;
					PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag);
					PlugInModule.TabCtrl_Manager.SelectPage((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag));
					PlugInModule.TreeCtrl_Manager.SelectNode((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag));
				}
			}
		}

		#region PlugIn-Preferences
		///<summary>
		/// Lädt die Programm-Einstellungen
		///</summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			// Without a module or preferences, the columns keep the widths set in
			// InitializeComponent: 170, 170, 170 and 120.
			if (m_oPlugInModule == null) return;
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Preferences oPreferences = m_oPlugInModule.Preferences;
			if (oPreferences != null)
			{
				m_oColRecordName.Width = oPreferences.Record_ArchiveCtrl_ColRecordName_Width;
				m_oColStart.Width = oPreferences.Record_ArchiveCtrl_ColStart_Width;
				m_oColStop.Width = oPreferences.Record_ArchiveCtrl_ColStop_Width;
				m_oColRemarks.Width =oPreferences.Record_ArchiveCtrl_ColRemarks_Width;
			}
		}

		///<summary>
		/// Speichert die Programm-Einstellungen
		///</summary>
		public override void SavePreferences(string strFamilyPath)
		{
			if (m_oPlugInModule == null) return;
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Preferences oPreferences = m_oPlugInModule.Preferences;
			if (oPreferences != null)
			{
				// Writes the current widths, including any the user dragged, back to the shared
				// preferences object.
				oPreferences.Record_ArchiveCtrl_ColRecordName_Width = this.m_oColRecordName.Width;
				oPreferences.Record_ArchiveCtrl_ColStart_Width = this.m_oColStart.Width;
				oPreferences.Record_ArchiveCtrl_ColStop_Width = this.m_oColStop.Width;
				oPreferences.Record_ArchiveCtrl_ColRemarks_Width = this.m_oColRemarks.Width;
			}
		}
		#endregion PlugIn-Preferences

		private void m_oLstVArchiveList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Acts only on an unhandled Delete key. After confirmation it deletes the selection in
			// the same way as the toolbar Delete branch.
			if (e != null && !e.Handled && e.KeyCode == Keys.Delete)
			{
				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, this.PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"), this.PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"), MessageBoxButtons.YesNo))
				{
					m_bUpdateSelectedIndexChanged_Enable = false;
					m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
					ListViewItem[] selectedItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count]; m_oLstVArchiveList.SelectedItems.CopyTo(selectedItems, 0);
					int iCount = selectedItems.Length - 1;
					for(int i = iCount; i >= 0; i--)
					{
						ListViewItem listViewItem = selectedItems[i];
						if (listViewItem != null && listViewItem.Tag != null && listViewItem.Tag is Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)
							DeleteArchive((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz)(listViewItem.Tag));
					}
					m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
					// After the deletes, only the module's UpdateControls is called; this handler
					// does not call DisplayUpdateControls itself.
					m_oPlugInModule.UpdateControls();
					m_bUpdateSelectedIndexChanged_Enable = true;
				}
			}
		}
    }
}
