/*
 * Shows the plug-in module's archive of MultiSequenz objects in a details list, with a toolbar to
 * open, edit properties, delete, delete all, copy, reactivate, import and export entries.
 * UpdateLstbRecordList_Worker keeps the list in step with the module's MultiSequenzArchive by
 * comparing object references: it removes items whose Tag is no longer archived, refreshes the
 * columns of known ones and appends new ones. Two flags, read and written under lock(this),
 * coordinate this. m_bUpdateLstb_InProgress blocks nested reconciliation, and
 * m_bUpdateSelectedIndexChanged_Enable mutes the selection handler while items change in bulk. A
 * user selection is written into the archive's SelectedMultiSequenz, and
 * DisplayUpdateControls_Worker recomputes the button states and then reconciles the list. On Load
 * the control translates its texts, hooks parent and language events by reflection, and refreshes.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Achivierungs-Tabeseite, in der sich sämtliche archivierte Multisequenz-Objekte
	/// IMultiSequenzArchive befinden, werden sie hier angezeigt.
	/// </summary>
	public class Record_ArchiveCtrl: TabPage_BasicCtrl
	{
		/// <summary>
		/// Designer container that owns the image list; it is disposed only when Dispose runs with
		/// disposing true.
		/// </summary>
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the toolbar glyphs; each button's ImageIndex points into this list, so reordering
        /// the images changes which glyph a button shows.
        /// </summary>
        private System.Windows.Forms.ImageList m_oImgLstToolbar;
		private System.Windows.Forms.ToolBar m_oToolBar;
        /// <summary>
        /// The button fields are compared by reference in m_oToolBar_ButtonClick to decide which
        /// action runs, so each one must be the instance added to m_oToolBar.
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
        /// Each item's Tag holds the MultiSequenz it displays; SubItems 0 to 3 match the Name,
        /// Start, Stop and Remarks columns in that order.
        /// </summary>
        private System.Windows.Forms.ListView m_oLstVArchiveList;
		private System.Windows.Forms.ColumnHeader m_oColRecordName;
		private System.Windows.Forms.ColumnHeader m_oColStart;
		private System.Windows.Forms.ColumnHeader m_oColStop;
		private System.Windows.Forms.ColumnHeader m_oColRemarks;

		/// <summary>
		/// Set while UpdateLstbRecordList_Worker runs, so a nested or concurrent call returns at
		/// once instead of reconciling the list twice.
		/// </summary>
		protected bool m_bUpdateLstb_InProgress = false;
		/// <summary>
		/// While false, m_oLstVArchiveList_SelectedIndexChanged returns without touching the
		/// archive selection; bulk operations clear it so that selection churn from removed or
		/// added items is ignored.
		/// </summary>
		protected bool m_bUpdateSelectedIndexChanged_Enable = true;

		/// <summary>
		/// Leaves m_oPlugInModule null, so help support is not registered, and Dispose later only
		/// writes a trace line in place of RemoveHelpSupport.
		/// </summary>
		public Record_ArchiveCtrl()
		{
			m_oPlugInModule = null;
			InitializeComponent();

			// The designer code assigns an empty Name to every button, so the real names are set
			// only after InitializeComponent has run.
			this.m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord";
			this.m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords";
			this.m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord";
			this.m_oBtnOpenRecord.Name = "m_oBtnOpenRecord";
            this.m_oBtnReactivate.Name = "m_oBtnReactivate";
            this.m_oBtnCopy.Name = "m_oBtnCopy";
            this.m_oBtnImport.Name = "m_oBtnImport";
            this.m_oBtnExportRecord.Name = "m_oBtnExportRecord";
		}

		/// <summary>
		/// Requires a module and throws ArgumentNullException otherwise; the module is stored
		/// before InitializeComponent so it is available once the controls exist.
		/// </summary>
		public Record_ArchiveCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
			if(oPlugInModule == null)
				throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "Record_ArchiveCtrl(): Contructor was called with null reference");
			this.m_oPlugInModule = oPlugInModule;
			InitializeComponent();

			this.m_oBtnDeleteRecord.Name = "m_oBtnDeleteRecord";
			this.m_oBtnDeleteAllRecords.Name = "m_oBtnDeleteAllRecords";
			this.m_oBtnPropertiesRecord.Name = "m_oBtnPropertiesRecord";
			this.m_oBtnOpenRecord.Name = "m_oBtnOpenRecord";
            this.m_oBtnReactivate.Name = "m_oBtnReactivate";
            this.m_oBtnCopy.Name = "m_oBtnCopy";
            this.m_oBtnImport.Name = "m_oBtnImport";
            this.m_oBtnExportRecord.Name = "m_oBtnExportRecord";

			// Registered only after the controls exist; Dispose undoes this with RemoveHelpSupport
			// while the module reference is still set.
			m_oPlugInModule.AddHelpSupport(this);
		}

		/// <summary>
		/// The finalizer calls the public Component.Dispose, which reaches the override below with
		/// disposing set to true.
		/// </summary>
		~Record_ArchiveCtrl()
		{
			Dispose();
		}

		/// <summary>
		/// Order matters here: event handlers are unhooked first, while Parent and the module are
		/// still reachable; then help support is removed, owned components are freed and the base
		/// disposes; only after that is the module reference cleared.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			RemoveEventHandlers();
			if(m_oPlugInModule != null)
				m_oPlugInModule.RemoveHelpSupport(this);
			else
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
			// Clearing the reference makes any later Dispose take the trace branch and makes the
			// m_oPlugInModule guards elsewhere skip module work.
			m_oPlugInModule = null;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Record_ArchiveCtrl));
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
			this.m_oToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {            m_oBtnOpenRecord,
                        m_oBtnPropertiesRecord,
                        m_oBtnDeleteRecord,
                        m_oBtnDeleteAllRecords,
                        m_oBtnCopy,
                        m_oBtnReactivate,
                        m_oBtnImport,
                        m_oBtnExportRecord});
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
			this.m_oLstVArchiveList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {            m_oColRecordName,
                        m_oColStart,
                        m_oColStop,
                        m_oColRemarks});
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
			this.Controls.Add(this.m_oLstVArchiveList);
			this.Controls.Add(this.m_oToolBar);
			this.Name = "Record_ArchiveCtrl";
			this.Size = new System.Drawing.Size(640, 368);
			this.Load += new System.EventHandler(this.Record_ArchiveCtrl_Load);
			this.VisibleChanged += new System.EventHandler(this.Record_ArchiveCtrl_VisibleChanged);
			this.ResumeLayout(false);
		}
		#endregion

		#region EventHandling
		/// <summary>
		/// Calls RemoveEventHandlers first so that repeated calls do not stack duplicate
		/// subscriptions. Removal with a fresh delegate works because delegates compare equal on
		/// target and method. Parent events are found by name on the parent's runtime type, so a
		/// parent lacking any of the three events is skipped for that event without error.
		/// </summary>
		public void AddEventHandlers()
		{
			RemoveEventHandlers();

			if(this.Parent != null)
			{
				System.Reflection.EventInfo oEvent;
				oEvent = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEvent != null)
				{
					oEvent.AddEventHandler(this.Parent, new System.EventHandler(OnSelectedIndexChanged));
				}
				oEvent = this.Parent.GetType().GetEvent("TabPageSelected");
				if(oEvent != null)
				{
					oEvent.AddEventHandler(this.Parent, new System.EventHandler(OnTabPageSelected));
				}
				oEvent = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEvent != null)
				{
					oEvent.AddEventHandler(this.Parent, new System.EventHandler(OnTabPageDeSelected));
				}
			}

			// Language changes from the module retranslate all button and column texts through
			// OnLanguageChanged.
			if(m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
		}

		/// <summary>
		/// Mirrors AddEventHandlers event by event; it depends on Parent still being set, which is
		/// why Dispose calls it before anything else.
		/// </summary>
		public void RemoveEventHandlers()
		{
			if(this.Parent != null)
			{
				System.Reflection.EventInfo oEvent;
				oEvent = this.Parent.GetType().GetEvent("SelectedIndexChanged");
				if(oEvent != null)
				{
					oEvent.RemoveEventHandler(this.Parent, new System.EventHandler(OnSelectedIndexChanged));
				}
				oEvent = this.Parent.GetType().GetEvent("TabPageSelected");
				if(oEvent != null)
				{
					oEvent.RemoveEventHandler(this.Parent, new System.EventHandler(OnTabPageSelected));
				}
				oEvent = this.Parent.GetType().GetEvent("TabPageDeSelected");
				if(oEvent != null)
				{
					oEvent.RemoveEventHandler(this.Parent, new System.EventHandler(OnTabPageDeSelected));
				}
			}

			if(m_oPlugInModule != null)
				m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
		}
		#endregion

		#region public Properties
		/// <summary>
		/// Returns the archive's current selection, not the list view's, and returns null when the
		/// module or its archive is missing.
		/// </summary>
		public MultiSequenz SelectedMultiSequenz
		{
			get
			{
				if(PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
					return PlugInModule.MultiSequenzArchive.SelectedMultiSequenz;
                else
					return null;
			}
		}

		#endregion


		/// <summary>
		/// Forwards a language change straight to Translate, which also refreshes the controls.
		/// </summary>
		public virtual void OnLanguageChanged(Object sender, EventArgs e)
		{
			Translate();
		}

		/// <summary>
		/// When this page is shown, selects the list item whose Tag is the same object as the
		/// archive's selected MultiSequenz, so the list and the archive agree. The loop stops at
		/// the first reference match. If nothing matches, the current list selection is left
		/// unchanged before the base handler runs.
		/// </summary>
		protected override void OnTabPageSelected(object sender, EventArgs e)
		{
			MultiSequenz oMultiSequenz = SelectedMultiSequenz;
			if(oMultiSequenz != null)
			{
				int iCount = m_oLstVArchiveList.Items.Count;
				ListViewItem oListViewItemSelected = null;
				for(int ii=0; ii<iCount && oListViewItemSelected==null; ii++)
				{
					ListViewItem oListViewItem = m_oLstVArchiveList.Items[ii];
					if(oListViewItem != null && oListViewItem.Tag != null && oListViewItem.Tag == oMultiSequenz)
					{
						oListViewItemSelected = oListViewItem;
					}
				}
				if(oListViewItemSelected != null)
				{
					oListViewItemSelected.Selected = true;
				}
			}
			base.OnTabPageSelected(sender, e);
		}

		/// <summary>
		/// Each text is looked up under the key "Record_ArchiveCtrl." plus the field name, with the
		/// German designer text as the fallback. Nothing changes when the module is null.
		/// </summary>
		protected void Translate()
		{
			if(PlugInModule != null)
			{
                this.m_oBtnDeleteRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnDeleteRecord", "Löschen");
                this.m_oBtnDeleteAllRecords.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnDeleteAllRecords", "Alle löschen");
                this.m_oBtnPropertiesRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnPropertiesRecord", "Eigenschaften");
                this.m_oBtnOpenRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnOpenRecord", "Öffnen");
                this.m_oBtnReactivate.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnReactivate", "Reaktivieren");
                this.m_oBtnCopy.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnCopy", "Kopieren");
                this.m_oBtnImport.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnImport", "Importieren");
                this.m_oBtnExportRecord.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oBtnExportRecord", "Exportieren");
                // Button texts can change length after translation, so the toolbar is laid out
                // again to resize its buttons.
                this.m_oToolBar.PerformLayout();

				this.m_oColRecordName.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oColRecordName", "Name");
				this.m_oColStart.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oColStart", "Start");
				this.m_oColStop.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oColStop", "Stop");
				this.m_oColRemarks.Text = PlugInModule.Translate("Record_ArchiveCtrl.m_oColRemarks", "Bemerkungen");

				// Refreshes button states and the list once all texts are set.
				DisplayUpdateControls();
			}
		}

        #region ToolBar Handling
        /// <summary>
        /// Dispatches on the clicked button instance. The Reactivate, Import and Export branches
        /// return early; the other branches fall through to DisplayUpdateControls at the end to
        /// re-evaluate the enabled buttons.
        /// </summary>
        private void m_oToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this.m_oBtnOpenRecord)
            {
                MultiSequenz oMultiSequenz = this.SelectedMultiSequenz;
                if (oMultiSequenz != null)
                {
                    // Seite des Tabs öffnen
                    m_oPlugInModule.TabCtrl_Manager.SelectPage(oMultiSequenz);
                }
            }
            else if (e.Button == this.m_oBtnDeleteRecord)
            {
                // Nothing is deleted unless the user answers Yes to the translated confirmation
                // box.
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"),
                                        PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"), System.Windows.Forms.MessageBoxButtons.YesNo))
                {
                    // Mutes the selection handler, because removing archives changes the list
                    // selection repeatedly and each change would otherwise be pushed into the
                    // archive.
                    lock (this)
                    {
                        m_bUpdateSelectedIndexChanged_Enable = false;
                    }
                    m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                    // Takes a fixed snapshot of the selected items, so the loop does not depend on
                    // SelectedItems while archives are being removed.
                    ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
                    m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
                    int imax1 = selectedListViewItems.Length - 1;
                    // Works from the last selected item back to the first; only items whose Tag is
                    // a MultiSequenz are deleted.
                    for (int ii = imax1; ii >= 0; ii--)
                    {
                        ListViewItem oListViewItem = selectedListViewItems[ii];
                        if (oListViewItem != null)
                        {
                            if (oListViewItem.Tag != null && oListViewItem.Tag is MultiSequenz)
                            {
                                DeleteArchive((MultiSequenz)oListViewItem.Tag);
                            }
                        }
                    }
                    m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                    // Updates the module's controls only after the tab layout has resumed, so the
                    // views reflect all deletions at once.
                    m_oPlugInModule.UpdateControls();
                    lock (this)
                    {
                        m_bUpdateSelectedIndexChanged_Enable = true;
                    }
                }
            }
            else if (e.Button == this.m_oBtnDeleteAllRecords)
            {	// Alle löschen
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(
                    this,
                    PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"),
                    PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"),
                    System.Windows.Forms.MessageBoxButtons.YesNo))
                {
                    // Deletes from the module's archive list itself, not from the list view, so
                    // entries that are not yet shown are removed too.
                    MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
                    if (oMultiSequenzList != null)
                    {
                        lock (this)
                        {
                            m_bUpdateSelectedIndexChanged_Enable = false;
                        }
                        // Both the tree and the tab managers pause layout while every archive is
                        // removed, and they resume in reverse order afterwards.
                        m_oPlugInModule.TreeCtrl_Manager.SuspendLayout();
                        m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                        // Goes from the highest index down because DeleteArchive removes the entry
                        // from this same list. With 3 entries the indices 2, 1 and 0 each still
                        // point to a live entry, whereas going forward would skip every other one.
                        int imax = oMultiSequenzList.Count - 1;
                        for (int ii = imax; ii >= 0; ii--)
                        {
                            DeleteArchive(oMultiSequenzList[ii]);
                        }

                        m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                        m_oPlugInModule.TreeCtrl_Manager.ResumeLayout();
                        m_oPlugInModule.UpdateControls();
                        lock (this)
                        {
                            m_bUpdateSelectedIndexChanged_Enable = true;
                        }
                    }
                }
            }
            else if (e.Button == this.m_oBtnCopy)
            {   // Kopie des gewählten Archiveintrages machen
                // Copies each selected archive, with the selection handler muted while the module
                // adds the new entries.
                lock (this)
                {
                    m_bUpdateSelectedIndexChanged_Enable = false;
                }
                m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
                m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
                // Copies are made in the order the items appear in SelectedItems.
                for (int ii = 0; ii < selectedListViewItems.Length; ii++)
                {
                    ListViewItem oListViewItem = selectedListViewItems[ii];
                    if (oListViewItem != null)
                    {
                        if (oListViewItem.Tag != null && oListViewItem.Tag is MultiSequenz)
                        {
                            CopyArchive((MultiSequenz)oListViewItem.Tag);
                        }
                    }
                }
                m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                m_oPlugInModule.UpdateControls();
                lock (this)
                {
                    m_bUpdateSelectedIndexChanged_Enable = true;
                }
            }
            else if (e.Button == this.m_oBtnPropertiesRecord)
            {	// Eigenschaften
                // The name is read before the dialog opens and compared afterwards. Only when the
                // dialog returns OK and the name differs is the rename passed to SetArchiveName;
                // Cancel does nothing here.
                MultiSequenz oMultiSequenz = this.SelectedMultiSequenz;
                if (oMultiSequenz != null)
                {
                    MultiSequenzProperty_Dlg oMultiSequenzProperty_Dlg = new MultiSequenzProperty_Dlg(oMultiSequenz);
                    string oldName = oMultiSequenz.MultiSequenzName;
                    if (oMultiSequenzProperty_Dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        if (oldName != oMultiSequenz.MultiSequenzName)
                            m_oPlugInModule.SetArchiveName(oMultiSequenz, oMultiSequenz.MultiSequenzName);
                    }

                }

            }
            else if (e.Button == this.m_oBtnReactivate)
            {	// Reaktivieren
                // Reactivates the archive's current selection, which may differ from the list
                // selection if the two are out of step.
                MultiSequenz oMultiSequenz = this.SelectedMultiSequenz;
                if (oMultiSequenz != null)
                {
                    m_oPlugInModule.ReactivateMultiSequenz(oMultiSequenz);
                    m_oPlugInModule.UpdateControls();
                }
                return;
            }
            else if (e.Button == this.m_oBtnImport)
            {	// Import
                // Import runs entirely in the module, followed by a refresh of its controls.
                m_oPlugInModule.ImportProject();
                m_oPlugInModule.UpdateControls();
                return;
            }
            else if (e.Button == this.m_oBtnExportRecord)
            {	// Export
                // With no selection, the export dialog opens without a MultiSequenz; any exception
                // from it is only traced.
                if (m_oLstVArchiveList.SelectedItems.Count == 0)
                {
                    try
                    {
                        ExportProperties_Dlg oExportProperties_Dlg = new ExportProperties_Dlg(m_oPlugInModule, null, false, false, 0);
                        oExportProperties_Dlg.ShowDialog();
                    }
                    catch (System.Exception oEx)
                    {
                        System.Diagnostics.Trace.WriteLine(oEx.ToString());
                    }
                }
                else
                {
                    int videoExportResult = 0;  // ==0, wenn alle Exporte geklappt haben: Erlaubt Fortsetzen; !=0, wenn der Anwender den Video-Export abgebrochen hat: Erlaubt Abbruch
                    ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
                    m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
                    foreach (ListViewItem selectedListViewItem in selectedListViewItems)
                    {
                        if (selectedListViewItem != null)
                        {
                            if (selectedListViewItem.Tag != null && selectedListViewItem.Tag is MultiSequenz)
                            {
                                MultiSequenz oMultiSequenz = (MultiSequenz)selectedListViewItem.Tag;
                                try
                                {
                                    // SelectedItems.Count is read live on each pass. With exactly
                                    // one selected item the export dialog is shown interactively;
                                    // with several items, each one is exported through
                                    // Export_Video without showing the dialog. Exceptions are
                                    // swallowed so that one failed item does not stop the others.
                                    if (m_oLstVArchiveList.SelectedItems.Count == 1)
                                    {   // nur einen einzigen Eintrag in der Archiv-Liste exportieren: Dialog erfolgt interaktiv
                                        ExportProperties_Dlg oExportProperties_Dlg = new ExportProperties_Dlg(m_oPlugInModule, oMultiSequenz, false, false, 0);
                                        oExportProperties_Dlg.ShowDialog();
                                    }
                                    else
                                    {   // mehrere Einträge in der Archiv-Liste exportieren: Dialog erfolgt vom Programmcode der Applikation
                                        ExportProperties_Dlg oExportProperties_Dlg = new ExportProperties_Dlg(m_oPlugInModule, oMultiSequenz, true, false, 0);
                                        videoExportResult = oExportProperties_Dlg.Export_Video();
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }

                        // nach dem Aufruf von oExportProperties_Dlg.Export_Video() überprüfen, ob der Videoexport wegen Anwendereingabe abgebrochen wurde:
                        // (damit keine weitere Dateien aus der Liste der verbleibenden, zu exportierenden Dateien exportiert und abgespeichert werden)
                        if (videoExportResult != 0)
                            break;
                    }
                }
                // Export returns before DisplayUpdateControls, so the button states are left as
                // they were.
                return;
            }
            // Stellung der Buttons im ToolBar anpassen
            DisplayUpdateControls();
        }
        #endregion

		/// <summary>
		/// Shows a wait cursor and then, in this order, removes the record's controls, deletes its
		/// data, drops it from the archive list, disposes it and forces a collection before
		/// restoring the cursor. Does nothing when the MultiSequenz or the archive is null.
		/// </summary>
		private void DeleteArchive(MultiSequenz oMultiSequenz)
		{
			MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
			if(oMultiSequenz != null && oMultiSequenzList != null)
			{
				Cursor oOldCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_oPlugInModule.RemoveArchiveRecordControls(oMultiSequenz);
				oMultiSequenz.DeleteMultiSequenz();
				oMultiSequenzList.Remove(oMultiSequenz);
				oMultiSequenz.Dispose();
				GC.Collect();
				Cursor.Current = oOldCursor;
			}
		}

		/// <summary>
		/// Asks the module for an archived copy and refreshes the module's controls after each
		/// copy, under a wait cursor. A null argument does nothing.
		/// </summary>
		private void CopyArchive(MultiSequenz oMultiSequenz)
		{
			if(oMultiSequenz != null)
			{
				Cursor oOldCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				m_oPlugInModule.MultiSequence_ArchivateCopy(oMultiSequenz);
				m_oPlugInModule.UpdateControls();
				Cursor.Current = oOldCursor;
			}
		}

		/* Aktualisieren der Schaltflächen */
		public override void DisplayUpdateControls()
		{
			// Background callers, such as device events, reach this method too, so the work is
			// marshalled to the UI thread with a synchronous Invoke.
			if(this.InvokeRequired)
				this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
			else
				DisplayUpdateControls_Worker();
		}

		/// <summary>
		/// Applies the toolbar rules. Export is always enabled and Delete all needs at least one
		/// item. Open, Properties and Reactivate need exactly one selected item, while Delete and
		/// Copy need one or more. For example, with 3 items selected, Delete and Copy are enabled
		/// but Open is not. The list is reconciled afterwards.
		/// </summary>
		protected override void DisplayUpdateControls_Worker()
		{
            this.m_oBtnExportRecord.Enabled = true;
			if(m_oLstVArchiveList.Items.Count == 0)
				this.m_oBtnDeleteAllRecords.Enabled = false;
			else
				this.m_oBtnDeleteAllRecords.Enabled = true;
			int iSelectionCount = m_oLstVArchiveList.SelectedItems.Count;
            if (iSelectionCount == 1)
            {
                this.m_oBtnOpenRecord.Enabled = true;
                this.m_oBtnPropertiesRecord.Enabled = true;
                this.m_oBtnReactivate.Enabled = true;
            }
            else
            {
                this.m_oBtnOpenRecord.Enabled = false;
                this.m_oBtnPropertiesRecord.Enabled = false;
                this.m_oBtnReactivate.Enabled = false;
            }
            if (iSelectionCount >= 1)
            {
                this.m_oBtnDeleteRecord.Enabled = true;
                this.m_oBtnCopy.Enabled = true;
            }
            else
            {
                this.m_oBtnDeleteRecord.Enabled = false;
                this.m_oBtnCopy.Enabled = false;
            }
			UpdateLstbRecordList_Worker();
		}

		/// <summary>
		/// Returns early if a reconciliation is already running, otherwise runs the worker on the
		/// UI thread; any exception, including one from Invoke, is traced and not rethrown.
		/// </summary>
		private void UpdateLstbRecordList()
		{
			lock(this)
			{
				if(m_bUpdateLstb_InProgress)
					return;
			}
			try
			{
				if(this.InvokeRequired)
					this.Invoke(new MethodInvoker(UpdateLstbRecordList_Worker));
				else
					UpdateLstbRecordList_Worker();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("UpdateLstbRecordList Exception: " + oException.ToString());
			}
		}

		/// <summary>
		/// The in-progress flag is checked and set inside one lock, so only one caller passes. The
		/// finally block always clears it again, even when the worker throws.
		/// </summary>
		protected void UpdateLstbRecordList_Worker()
		{
			lock(this)
			{
				if(m_bUpdateLstb_InProgress)
					return;
				m_bUpdateLstb_InProgress = true;
			}
			try
			{
				MultiSequenzList oMultiSequenzList = m_oPlugInModule.MultiSequenzArchive;
				if(oMultiSequenzList != null)
				{	// Alle Entries aus der List entfernen, die entsprechend der Module-Liste nicht mehr vorhanden sind
					lock(this)
					{
						m_bUpdateSelectedIndexChanged_Enable = false;
					}
					m_oLstVArchiveList.SuspendLayout();
					bool bUpdated = false;
					// First pass: walks the list from the end so removals do not shift the indices
					// still to be visited, and drops every item whose Tag is not, by reference, in
					// the archive list.
					int iMax1 = m_oLstVArchiveList.Items.Count - 1;
					for(int ii=iMax1; ii>=0; ii--)
					{
						ListViewItem oItem = m_oLstVArchiveList.Items[ii];
						if(oItem != null)
						{
							bool bFound = false;
							int iMax2 = oMultiSequenzList.Count;
							for(int jj=0; jj<iMax2 && bFound==false; jj++)
							{
								if(oItem.Tag == oMultiSequenzList[jj])
								{
									bFound = true;
								}
							}
							if(bFound == false)
							{
								// The Tag is cleared before the item is removed, so the removed
								// item no longer refers to the MultiSequenz.
								oItem.Tag = null;
								if(m_oLstVArchiveList.Items.Contains(oItem))
								{
									m_oLstVArchiveList.Items.Remove(oItem);
									int iCount = m_oLstVArchiveList.Items.Count;
									bUpdated = true;
								}
							}
						}
					}

					// Second pass: for each archived MultiSequenz, finds the item by reference and
					// refreshes its columns, or appends a new item when none exists.
					int imax = oMultiSequenzList.Count;
					for(int ii=0; ii<imax; ii++)
					{
						MultiSequenz oMultiSequenz = oMultiSequenzList[ii];
						if(oMultiSequenz != null)
						{
							bool bFound = false;
							int iMax2 = m_oLstVArchiveList.Items.Count;
							for(int jj=0; jj<iMax2 && bFound==false; jj++)
							{
								ListViewItem oListViewItem = m_oLstVArchiveList.Items[jj];
								if(oListViewItem.Tag == oMultiSequenz)
								{           // Multisequenz ist in Liste bereits vorhanden
									bFound = true;

                                    // Wert in Liste aktualisieren, falls sich die Multisequenz-Daten geändert haben
									if (oListViewItem.SubItems.Count > 0)
									{
										// SubItems[0] is the item's own text, the name column;
										// each column is written only when its text differs, which
										// keeps bUpdated false when nothing changed.
										if (oListViewItem.SubItems[0].Text != oMultiSequenz.MultiSequenzName)
										{
											oListViewItem.SubItems[0].Text = oMultiSequenz.MultiSequenzName;
											bUpdated = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzName);
										bUpdated = true;
									}
									if (oListViewItem.SubItems.Count > 1)
									{
										// The start and stop columns compare formatted strings, so
										// only a change that shows up in the formatted text, down
										// to microseconds, counts as an update.
										if (oListViewItem.SubItems[1].Text != FormatDateTime(oMultiSequenz.GetRecordData_MinTime()))
										{
											oListViewItem.SubItems[1].Text = FormatDateTime(oMultiSequenz.GetRecordData_MinTime());
											bUpdated = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MinTime()));
										bUpdated = true;
									}
									if (oListViewItem.SubItems.Count > 2)
									{
										if (oListViewItem.SubItems[2].Text != FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()))
										{
											oListViewItem.SubItems[2].Text = FormatDateTime(oMultiSequenz.GetRecordData_MaxTime());
											bUpdated = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()));
										bUpdated = true;
									}
									if (oListViewItem.SubItems.Count > 3)
									{
										if (oListViewItem.SubItems[3].Text != oMultiSequenz.MultiSequenzRemark)
										{
											oListViewItem.SubItems[3].Text = oMultiSequenz.MultiSequenzRemark;
											bUpdated = true;
										}
									}
									else
									{
										oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzRemark);
										bUpdated = true;
									}
								}
							}
							if(bFound == false)
							{	// neues Objekt wurde gefunden, daher in Liste eintragen
								// Each new item clears the existing selection and becomes selected
								// itself. If two new archives A and B are added, A is selected and
								// then deselected when B is added. Because the selection handler
								// is muted here, the archive's SelectedMultiSequenz is not changed
								// by this.
								m_oLstVArchiveList.SelectedItems.Clear();
								string strFileName = oMultiSequenz.MultiSequenzName;
								ListViewItem oListViewItem = new ListViewItem(strFileName);
								oListViewItem.Tag = oMultiSequenz;
								oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MinTime()));
								oListViewItem.SubItems.Add(FormatDateTime(oMultiSequenz.GetRecordData_MaxTime()));
								oListViewItem.SubItems.Add(oMultiSequenz.MultiSequenzRemark);
								oListViewItem.Selected = true;
								m_oLstVArchiveList.Items.Add(oListViewItem);
								int iCount = m_oLstVArchiveList.Items.Count;
								bUpdated = true;
							}
						}
					}

					m_oLstVArchiveList.ResumeLayout();
					lock(this)
					{
						m_bUpdateSelectedIndexChanged_Enable = true;
					}
					
                    // The list is repainted immediately only if an item was removed, added or
                    // changed.
                    if (bUpdated)
						m_oLstVArchiveList.Update();
				}
			}
			catch(Exception oException)
			{
				Trace.WriteLine("UpdateLstbRecordList_Worker Exception: " + oException.ToString());
				// Layout is resumed on the error path too, so the list view is not left suspended.
				m_oLstVArchiveList.ResumeLayout();
			}
			finally
			{
				lock(this)
				{
					m_bUpdateLstb_InProgress = false;
				}
			}
		}

		/// <summary>
		/// Appends the six-digit fraction of a second to the culture-dependent default ToString,
		/// which shows whole seconds. For example, a time 0.25 s past a full second ends in
		/// ".250000".
		/// </summary>
		protected string FormatDateTime(DateTime oTime)
		{
			return oTime.ToString() + "." + oTime.ToString("ffffff");
		}


		#region Event handler for background and external actions
		/// <summary>
		/// Refreshes only when the page becomes visible; hiding it triggers nothing.
		/// </summary>
		private void Record_ArchiveCtrl_VisibleChanged(object sender, EventArgs e)
		{
			if(this.Visible)
			{
				DisplayUpdateControls();
			}
			else
			{
			}
		}

		/// <summary>
		/// Runs once the control is loaded, when Parent is set, so the reflection lookups in
		/// AddEventHandlers can find the parent's events. The list is filled by the
		/// DisplayUpdateControls call at the end.
		/// </summary>
		private void Record_ArchiveCtrl_Load(object sender, EventArgs e)
		{
			Translate();
			AddEventHandlers();
			DisplayUpdateControls();
		}

		/* Event-Handler, wird aufgerufen wenn ein DeviceControl gefunden wird */
		public override void OnDeviceAddedToNetwork(Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			// A device appearing can change the archive, so only the list is reconciled, guarded
			// against running concurrently.
			UpdateLstbRecordList();
		}

		/* Event-Handler, wird aufgerufen wenn die Liste der DeviceControl von DeviceManager neu hergestellt wird */
		public override void OnNetworkListChanged(Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			// A rebuilt network list refreshes the button states as well as the list.
			DisplayUpdateControls();
		}

		/* Event-Handler, wird aufgerufen wenn ein DeviceControl nicht mehr gefunden wird */
		public override void OnDeviceRemovedFromNetwork(Object sender, Interfaces.DeviceManager_EventArgs e)
		{
			// Same reconciliation as for an added device.
			UpdateLstbRecordList();
		}

		/// <summary>
		/// The flag is checked and cleared under one lock, so selection events raised while this
		/// runs, or during a muted bulk operation, are ignored. The snapshot is walked from its
		/// last entry, and the first one holding a MultiSequenz becomes the archive's selection. In
		/// SelectedItems order, that is the lowest item in the list.
		/// </summary>
		private void m_oLstVArchiveList_SelectedIndexChanged(object sender, EventArgs e)
		{
			lock(this)
			{
				if(!m_bUpdateSelectedIndexChanged_Enable)
					return;
				m_bUpdateSelectedIndexChanged_Enable = false;
			}

			try
			{
				bool bFound = false;
				ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
				m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
				int ii = selectedListViewItems.Length - 1;
				for( ii = selectedListViewItems.Length - 1; ii >= 0 && !bFound; ii--)
				{
					ListViewItem oListViewItem = selectedListViewItems[ii];
					if(oListViewItem != null && oListViewItem.Tag != null && oListViewItem.Tag is MultiSequenz)
					{
						if(PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
						{
							bFound = true;
							PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (MultiSequenz)oListViewItem.Tag;
						}
					}
				}
				// Button states are refreshed on every accepted selection change, even when no
				// item held a MultiSequenz.
				DisplayUpdateControls();
			}
			catch(Exception oException)
			{
				Trace.WriteLine("UpdateLstbDeviceList_Worker Exception: " + oException.ToString());
			}
			finally
			{
				lock(this)
				{
					m_bUpdateSelectedIndexChanged_Enable = true;
				}
			}
		}

		/// <summary>
		/// Uses the first selected MultiSequenz in SelectedItems order, which differs from the
		/// selection handler's choice of the last one. It makes that object the archive selection
		/// and shows its tab page and tree node.
		/// </summary>
		private void m_oLstVArchiveList_DoubleClick(object sender, EventArgs e)
		{
			bool bFound = false;
			ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
			m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
			int ii=0;
			for(ii=0; ii<selectedListViewItems.Length && !bFound; ii++)
			{
				ListViewItem oListViewItem = selectedListViewItems[ii];
				if(oListViewItem != null && oListViewItem.Tag != null && oListViewItem.Tag is MultiSequenz)
				{
					if(PlugInModule != null && PlugInModule.MultiSequenzArchive != null)
					{
						bFound = true;
						PlugInModule.MultiSequenzArchive.SelectedMultiSequenz = (MultiSequenz)oListViewItem.Tag;
						PlugInModule.TabCtrl_Manager.SelectPage((MultiSequenz)oListViewItem.Tag);
						PlugInModule.TreeCtrl_Manager.SelectNode((MultiSequenz)oListViewItem.Tag);
					}
				}
			}
		}
		#endregion

		#region Preferences
		/// <summary>
		/// Copies the four stored column widths from the module's Preferences into the columns;
		/// nothing changes without a module or Preferences.
		/// </summary>
		public override void LoadPreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Preferences oPreferences = m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				m_oColRecordName.Width = oPreferences.Record_ArchiveCtrl_ColRecordName_Width;
				m_oColStart.Width = oPreferences.Record_ArchiveCtrl_ColStart_Width;
				m_oColStop.Width = oPreferences.Record_ArchiveCtrl_ColStop_Width;
				m_oColRemarks.Width = oPreferences.Record_ArchiveCtrl_ColRemarks_Width;
			}
		}

		/// <summary>
		/// Writes the current column widths back into the module's Preferences, mirroring
		/// LoadPreferences field for field.
		/// </summary>
		public override void SavePreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Preferences oPreferences = m_oPlugInModule.Preferences;
			if(oPreferences != null)
			{
				oPreferences.Record_ArchiveCtrl_ColRecordName_Width = m_oColRecordName.Width;
				oPreferences.Record_ArchiveCtrl_ColStart_Width = m_oColStart.Width;
				oPreferences.Record_ArchiveCtrl_ColStop_Width = m_oColStop.Width;
				oPreferences.Record_ArchiveCtrl_ColRemarks_Width = m_oColRemarks.Width;
			}
		}
		#endregion

		

        /// <summary>
        /// The Delete key, when not already handled, runs the same confirmation and reverse-order
        /// deletion of the selected archives as the toolbar Delete button.
        /// </summary>
        private void m_oLstVArchiveList_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            
            if (null != e && e.Handled == false && e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, PlugInModule.Translate("Record_ArchiveCtrl.DlgText1", "Aufnahme(n) wirklich löschen ?"),
                                        PlugInModule.Translate("Record_ArchiveCtrl.DlgTitle1", "Aufnahme(n) löschen"), System.Windows.Forms.MessageBoxButtons.YesNo))
                {
                    m_bUpdateSelectedIndexChanged_Enable = false;
                    m_oPlugInModule.TabCtrl_Manager.SuspendLayout();
                    ListViewItem[] selectedListViewItems = new ListViewItem[m_oLstVArchiveList.SelectedItems.Count];
                    m_oLstVArchiveList.SelectedItems.CopyTo(selectedListViewItems, 0);
                    int imax1 = selectedListViewItems.Length - 1;
                    for (int ii = imax1; ii >= 0; ii--)
                    {
                        ListViewItem oListViewItem = selectedListViewItems[ii];
                        if (oListViewItem != null)
                        {
                            if (oListViewItem.Tag != null && oListViewItem.Tag is MultiSequenz)
                            {
                                DeleteArchive((MultiSequenz)oListViewItem.Tag);
                            }
                        }
                    }
                    m_oPlugInModule.TabCtrl_Manager.ResumeLayout();
                    m_oPlugInModule.UpdateControls();
                    m_bUpdateSelectedIndexChanged_Enable = true;
                    
                }
            }
        }
	}
}
