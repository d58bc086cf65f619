using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.TORNETOR.Interfaces.Gui;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Basisklasse für den GUI-Manager des (PlugInModule) SBOX_M.
	/// </summary>
	public class TabCtrl_Manager
	{
		#region Member
			PlugInModule_SBOX_M m_oPlugInModule = null;
			// HILFSVARIABLE - Peer des TORNETOR-TabControls für Overview-Control-Pages [2.0]
			private ITabControl m_oFrameTabCtrl = null;
			// HILFSVARIABLE - Peer des TORNETOR-TabControls für Output-Pages [2.0]
			private ITabControl m_oFrameOutputTabCtrl = null;
			// HILFSVARIABLE - Peer des TORNETOR-Tabpage für Output-Page [2.0]
			private ITabPage m_oOutputTabPage = null;
			// HILFSVARIABLE - Output-Page [2.0]
			private OutputPage m_oOutputPage = null;
			//				- oberste Ebene		: FramePlugInTab_SBOX_M	(Management in Framework)	: TORNETOR.ITabPage === System.Windows.Forms.TabPage
			private ITabPage m_oFramePlugInTab_SBOX_M = null;
			//				- unterste Ebene	: PlugInTabCtrl			(PlugInTabs)				: System.Windows.Forms.TabControl
			private System.Windows.Forms.TabControl m_oPlugInTabCtrl = null;
			// Splitter
			protected System.Windows.Forms.Splitter m_oSplitter = null;
			// FIXED-Standard-Seiten
			private System.Windows.Forms.TabPage m_oTabPage_Main = null;
			private System.Windows.Forms.TabPage m_oTabPage_NetworkManager = null;
			private System.Windows.Forms.TabPage m_oTabPage_RecordManager = null;
			private System.Windows.Forms.TabPage m_oTabPage_ArchiveManager = null;
			// Pluginseite
			private System.Windows.Forms.Panel m_oPlugInWizardPanel = null;

			private string m_strFrameWorkTitle = "";

			private bool m_bLayoutSuspended = false;

			protected bool m_bEnableDisplayUpdate = true;

		#endregion

		#region Allgemein

			/// <summary>
			/// TabCtrl_Manager: Konstruktor für Klasse TabCtrl_Manager.
			/// </summary>
			/// <param name="oPlugInModule">Referenz auf oberste (PlugIn-)Modul-Ebene</param>
			public TabCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
			{
				if (oPlugInModule == null)
					throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule",
						"TabCtrl_Manager(): Contructor was called with null reference");
					
				m_oPlugInModule = oPlugInModule;

				// At construction the inner tab control does not exist yet, so this call only
				// subscribes to LanguageChanged. SelectedIndexChanged is only hooked if
				// AddEventHandlers is called again after GenerateFramePlugInTab_SBOX_M.
				AddEventHandlers();

				Translate();
			}

			/// <summary>
			/// TabCtrl_Manager: Destruktor für Klasse TabCtrl_Manager.
			/// </summary>
			~TabCtrl_Manager()
			{
				// The finalizer detaches the language handler from the module when the manager is
				// collected.
				RemoveEventHandlers();
				m_oPlugInModule = null;
			}

			/// <summary>
			/// Gibt die Referenz auf oberste (PlugIn-)Modul-Ebene zurück.
			/// </summary>
			public PlugInModule_SBOX_M PlugInModule
			{
				get { return m_oPlugInModule; }
			}
			
			/// <summary>
			/// Suspend Layout logic.
			/// </summary>
			public void SuspendLayout()
			{
				if (m_oPlugInTabCtrl != null)
					m_oPlugInTabCtrl.SuspendLayout();

				if (m_oFramePlugInTab_SBOX_M != null)
					m_oFramePlugInTab_SBOX_M.SuspendLayout();

				m_bLayoutSuspended = true;
			}

			/// <summary>
			/// Resume Layout logic.
			/// </summary>
			public void ResumeLayout()
			{
				if (m_oPlugInTabCtrl != null)
					m_oPlugInTabCtrl.ResumeLayout();

				if (m_oFramePlugInTab_SBOX_M != null)
					m_oFramePlugInTab_SBOX_M.ResumeLayout();

				m_bLayoutSuspended = false;
			}

			/// <summary>
			/// Aktiviert bzw. deaktiviert die Output-Seite des PlugIns.
			/// </summary>
			/// <param name="bActivate"></param>
			public void SetPluginActivationState(bool bActivate)
			{
				if (bActivate)
					GenerateOutputPage(m_oFrameOutputTabCtrl);
				else
				{
					// Deleting the pages also unhooks the selection handler, so listeners are told
					// about the deselection explicitly here.
					DeleteOutputPages();
					if (OutputTabPageDeSelected != null)
						OutputTabPageDeSelected(this, null);
				}
			}

		#endregion


		#region Zugriff auf TabPage "FramePlugInTab_SBOX_M"

			/// <summary>
			/// FramePlugInTab_SBOX_M: Zugriff auf property FramePlugInTab_SBOX_M.
			/// </summary>
			public ITabPage FramePlugInTab_SBOX_M
			{
				get { return m_oFramePlugInTab_SBOX_M; }
			}
			
		#endregion


		#region Zugriff auf TabControl "PlugInTabCtrl" in TabPage "FramePlugInTab_SBOX_M"

			/// <summary>
			/// PlugInTabCtrl: Zugriff auf property PlugInTabCtrl.
			/// </summary>
			public System.Windows.Forms.TabControl PlugInTabCtrl
			{
				get { return m_oPlugInTabCtrl; }
			}
			
			// *** Überwachung der SelectedIndex-Events im Output-TabControl ******
			
			// Event - wenn SelectedTabPage gewechselt wird
			public event System.EventHandler SelectedOutputTabChanged;
			// Event - wenn Output-TabPage ausgewählt wurde
			public event System.EventHandler OutputTabPageSelected;
			// Event - wenn Output-TabPage deselected wurde
			public event System.EventHandler OutputTabPageDeSelected;
			
			// Für OnSelectOutputTabHandler - wenn im m_oFrame-Tab-Control ein anderer TabPage ausgewählt wurde
			private void OnSelectOutputTabHandler(ITabControl sender, ITabPage oldPage, ITabPage newPage)
			{
				// allgemeines Event
				if (SelectedOutputTabChanged != null)
					SelectedOutputTabChanged(this, null);

				// wurde Output-TabPage deselected?
				if ((oldPage == m_oOutputTabPage) && (newPage != this))
				{
					if (OutputTabPageDeSelected != null)
						OutputTabPageDeSelected(this, null);
				}
				else
					// wurde Output-TabPage neu ausgewählt?
					if ((oldPage != m_oOutputTabPage) && (newPage == m_oOutputTabPage))
					{
						if (OutputTabPageSelected != null)
							OutputTabPageSelected(this, null);
					}
			}
	
			/// <summary>
			/// Gibt zurück ob Output-TabPage (als Seite) selektiert ist [2.0].
			/// </summary>
			/// <returns></returns>
			public bool IsOutputTabSelected()
			{
				// This returns false while no output control exists, even if m_oOutputTabPage is
				// also null.
				if ((m_oFrameOutputTabCtrl != null) && (m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage))
					return true;
				
				return false;
			}
		
			protected void OnOutputHandlerVisibleChanged(object sender, EventArgs e)
			{
				// Hiding the parent counts as deselecting the output page. Showing it counts as
				// selecting it, but only if the output page is the selected tab.
				if ( (m_oFrameOutputTabCtrl != null) && (m_oFrameOutputTabCtrl.Control != null) && (m_oFrameOutputTabCtrl.Control.Parent != null) )
					if (m_oFrameOutputTabCtrl.Control.Parent.Visible)
					{
						// wurde Output-TabPage neu ausgewählt?
						if ((m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage) && (OutputTabPageSelected != null))
							OutputTabPageSelected(this, null);
					}
					else
					{
						// wurde Output-TabPage deselected?
						if (OutputTabPageDeSelected != null)
							OutputTabPageDeSelected(this, null);
					}
			}
			
			/// <summary>
			/// Generiert den Rahmentab (FramePlugInTab) zur Aufnahme der PlugIn-Seiten (als Rahmenkontrollelement) bzw. weitere Einträge (je nach GUI-Framework).
			/// Dieser Mehtode legt das neue TabControl PlugInTabCtrl an (Peer).
			/// </summary>
			/// <param name="strFrameWorkTitle">Bezeichnung f?? den Rahmentab (Ableitung f?? Netzwerk-Name kann/wird vom PlugIn-Modul gesetzt)</param>
			public void GenerateFramePlugInTab_SBOX_M(string strFrameWorkTitle)
			{
				if (m_oFrameTabCtrl != null)
				{
					// FramePlugInTab_SBOX_M anlegen:
					m_oFramePlugInTab_SBOX_M = m_oFrameTabCtrl.CreateTabPage();
					if (m_oFramePlugInTab_SBOX_M != null)
					{
						// Rahmentab soll den gesamten Plugin-Platz im Frameworkfenster ausfüllen
						m_oFramePlugInTab_SBOX_M.Control.Dock = System.Windows.Forms.DockStyle.Fill; 
						// Bildliste fuer das Rahmentab erzeugen
						m_oFramePlugInTab_SBOX_M.ImageList = new ImageList();
						m_oFramePlugInTab_SBOX_M.ImageList.ImageSize 
									= new System.Drawing.Size(16, 16);
						// This list holds a single image, so ImageIndex 0 below refers to
						// Network.bmp.
						m_oFramePlugInTab_SBOX_M.ImageList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
								"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.Network.bmp")));
						m_oFramePlugInTab_SBOX_M.ImageList.TransparentColor
									= System.Drawing.Color.White;
						m_oFramePlugInTab_SBOX_M.ImageIndex
									= 0; 
						m_oFramePlugInTab_SBOX_M.Name
									= "OFramePlugInTab_SBOX_M"; 
						m_oFramePlugInTab_SBOX_M.Title
									= strFrameWorkTitle; 
						// The title is kept as well as set on the frame tab.
						m_strFrameWorkTitle = strFrameWorkTitle;
						m_oFrameTabCtrl.TabPages.Add(m_oFramePlugInTab_SBOX_M);

						// PlugInTabCtrl (TabControl) anlegen:
						m_oPlugInTabCtrl = new System.Windows.Forms.TabControl();
						if (m_oPlugInTabCtrl != null)
						{
							m_oFramePlugInTab_SBOX_M.Controls.Add(m_oPlugInTabCtrl);
							m_oPlugInTabCtrl.Name 	= "OPlugInTabCtrl"; 
							m_oPlugInTabCtrl.Dock	= System.Windows.Forms.DockStyle.Fill; 
							if (m_oPlugInTabCtrl.ImageList == null)
							{
								// The container only owns the image list; nothing else is added to
								// it.
								System.ComponentModel.IContainer components = new System.ComponentModel.Container();
								m_oPlugInTabCtrl.ImageList = new ImageList(components);
							}
							if (m_oPlugInTabCtrl.ImageList != null)
								LoadImages(m_oPlugInTabCtrl.ImageList);
							
							// Help support is attached to the inner tab control once, when it is
							// created.
							PlugInModule.AddHelpSupport(PlugInTabCtrl);
						}
					}
				}
			}
			
			/// <summary>
			/// Löscht den Rahmentab (FramePlugInTab) bzw. den entsprechenden Eintrag (je nach GUI-Framework).
			/// </summary>
			public void RemoveFramePlugInTab_SBOX_M()
			{
				if (m_oFramePlugInTab_SBOX_M != null)
					m_oFrameTabCtrl.TabPages.Remove(m_oFramePlugInTab_SBOX_M);
			}
			
			/// <summary>
			/// Bildliste für NetworkManager laden
			/// </summary>
			/// <param name="oImgList"></param>
			public void LoadImages(ImageList oImgList)
			{
				if (oImgList != null)
				{
					// Tab-Icons (in Reihenfolge der Enumeration)
					oImgList.TransparentColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Gainsboro);
					// The order of these Add calls fixes the image indices and must match
					// eTabCtrlImageIndex. The resulting indices are: 0 TORNETORMotion, 1 NetworkCtrl, 2
					// NetworkCtrl_Offline, 3 PropertyCtrl, 4 PropertyCtrl_Offline, 5
					// Record_ManagerCtrl, 6 Record_ArchiveCtrl, 7 Play_ManagerCtrl. Inserting an
					// icon shifts every later index.
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_TORNETORMotion.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp")));
					oImgList.Images.Add(System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream(
						"Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp")));
				}
			}

			/// <summary>
			/// Registrierung für Detailvorgaben für dynamische Anpassungen.
			/// </summary>
			public void AddEventHandlers()
			{
				// Unsubscribing first makes this method repeatable. Calling it twice leaves one
				// subscription per event instead of two, so the tree sync and translation do not
				// run twice.
				RemoveEventHandlers();
				
				if (m_oPlugInTabCtrl != null)
					m_oPlugInTabCtrl.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);

				// für Sprachenänderung:
				if (m_oPlugInModule != null)
					m_oPlugInModule.LanguageChanged += new System.EventHandler(OnLanguageChanged);
			}
			
			/// <summary>
			/// De-registrierung für Detailvorgaben für dynamische Anpassungen.
			/// </summary>
			public void RemoveEventHandlers()
			{
				if (m_oPlugInTabCtrl != null)
					m_oPlugInTabCtrl.SelectedIndexChanged -= new System.EventHandler(OnSelectedIndexChanged);

				// für Sprachenänderung:
				if (m_oPlugInModule != null)
					m_oPlugInModule.LanguageChanged -= new System.EventHandler(OnLanguageChanged);
			}

			public event System.EventHandler SelectedIndexChanged;

			/// <summary>
			/// Event-Receiver: Event "SelectedIndexChanged".
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void OnSelectedIndexChanged(object sender, System.EventArgs e)
			{
				// While the manager's layout is suspended, selection changes are ignored. Bulk
				// adding or removing pages then does not push each intermediate selection to the
				// tree view.
				if (m_bLayoutSuspended)
					return;

				if (sender == m_oPlugInTabCtrl)
				{
					// The selected tab's Tag holds the tree node set when the page was added, so
					// the tree selection follows the tab selection.
					TabControl tabControl = sender as TabControl;
					if (tabControl != null)
						m_oPlugInModule.TreeCtrl_Manager.SelectNode(tabControl.SelectedTab);

					// The public event is raised only for changes in the inner tab control, after
					// the tree has been synchronised.
					if (SelectedIndexChanged != null)
						SelectedIndexChanged(sender, e);
				}
			}


		/// <summary>
		/// Initialisierung für die PlugIn-Windows-GUI.
		/// </summary>
		/// <param name="oFrameTabControl">Referenz auf Tab-Control Peer-Objekt des Rahmenprogramms</param>
		public void InitializeTabCtrl_Manager(ITabControl oFrameTabCtrl)
		{
			m_oFrameTabCtrl = oFrameTabCtrl;
		}
			
			
		#endregion

		#region Zugriff auf TabPage für allgemein TabPage_Base-Seiten

			/// <summary>
			/// Seite mit (TabPage_Base) zu Property PlugInTabCtrl [2.0].
			/// </summary>
			/// <param name="tabName"></param>
			/// <param name="imageIndex"></param>
			/// <param name="treeNode"></param>
			/// <returns></returns>
			public TabPage AddTabPage(string strTabName, eTabCtrlImageIndex eImageIndex, CTreeNode oTreeNode)
			{
				if (m_oPlugInTabCtrl == null) return null;

				m_oPlugInTabCtrl.SuspendLayout();

				// Anlegen neue Seite als TabPage_Basic - Fest mit Title 'tabName'
				TabPage_Basic oTabPage_Basic = new TabPage_Basic(strTabName);

				// *** Seite 
				m_oPlugInTabCtrl.TabPages.Add(oTabPage_Basic); // erzeugt neue TabPage
				// Each page is bound to the inner control, gets its tree node through Tag, and has
				// its own handlers added.
				oTabPage_Basic.Parent = m_oPlugInTabCtrl; // Parent des TabPages muss gesetzt werden!
				oTabPage_Basic.ImageIndex = (int) eImageIndex; // Bild soll in TabPage angezeigt werden
				oTabPage_Basic.Tag = oTreeNode; // weiterleiten via ITabPage.Tag to "TreeNode"
				oTabPage_Basic.AddEventHandlers();

				// New pages inherit the current veto, so pages added while updates are disabled
				// stay quiet.
				oTabPage_Basic.EnableDisplayUpdate = EnableDisplayUpdate;
				m_oPlugInTabCtrl.ResumeLayout();
				return oTabPage_Basic;
			}


			/// <summary>
			/// Methode zum Löschen eines Tab-Pages.
			/// </summary>
			/// <param name="page">Zu löschende Tab-Page.</param>
			/// <returns>true, wenn Page gefunden wurde, false wenn nicht ist, unterlegt.</returns>
			public bool RemoveTabPage(TabPage oTabPage)
			{
				if (m_oPlugInTabCtrl == null) return false;
				if (oTabPage == null) return false;

				if (m_oPlugInTabCtrl.TabPages.Contains(oTabPage))
				{
					m_oPlugInTabCtrl.SuspendLayout();
					m_oPlugInTabCtrl.TabPages.Remove(oTabPage);
					oTabPage.Dispose();
					m_oPlugInTabCtrl.ResumeLayout();
					return true;
				}
				
				return false;
			}



		#endregion

		#region Zugriff auf TabPage für einzelne Kameras - TabPage_DeviceSettings

			/// <summary>
			/// Device-Einstellungen: Seite zu einer Kamera TabPage_DeviceSettings erzeugen [3.0]
			/// </summary>
			/// <param name="strTabName"></param>
			/// <param name="oDevice"></param>
			/// <param name="oSingleSequenz"></param>
			/// <returns></returns>
			public TabPage_DeviceSettings AddTabPage_DeviceSettings(string strTabName, 
				TreeNode oTreeNode, SingleSequenz oSingleSequenz)
			{
				if (m_oPlugInTabCtrl == null) return null;

				m_oPlugInTabCtrl.SuspendLayout();

				// Anlegen neue Seite als TabPage_Device mit Title 'nodeName' für das SingleSequenz-Objekt [3.0]
				TabPage_DeviceSettings tabPage = new TabPage_DeviceSettings(strTabName, oSingleSequenz);

				// *** Seite 
				m_oPlugInTabCtrl.TabPages.Add(tabPage); // erzeugt neue TabPage_Basic
				tabPage.Parent = m_oPlugInTabCtrl; // Parent des TabPages muss gesetzt werden!
				tabPage.AddEventHandlers();
				tabPage.Tag = oTreeNode; // weiterleiten via ITabPage.Tag to "TreeNode"
				// Index 3 is the fourth icon loaded in LoadImages, TreeIcon_Device_PropertyCtrl.
				tabPage.ImageIndex = (int) eTabCtrlImageIndex.DeviceSettings_Online; // Bild soll in TabPage angezeigt werden
				
				tabPage.EnableDisplayUpdate = EnableDisplayUpdate;
				// The first display update runs now, and it is itself subject to the veto just
				// set.
				tabPage.DisplayUpdateControls();

				m_oPlugInTabCtrl.ResumeLayout();
				return tabPage;
			}

			/// <summary>
			/// Löscht die (TabPage_Device) Seite zum gegebenen SingleSequenz-Objekt [3.0]
			/// </summary>
			/// <param name="oSingleSequenz"></param>
			/// <returns></returns>
			public bool RemoveTabPage_DeviceSettings(SingleSequenz oSingleSequenz)
			{
				if (m_oPlugInTabCtrl == null) return false;
				if (oSingleSequenz == null) return false;
				
				bool bRetVal = false;
				// The loop stops at the first matching page, so only one page per SingleSequenz is
				// removed even if several exist.
				for (int i = 0; i < m_oPlugInTabCtrl.TabPages.Count && !bRetVal; i++)
				{
					TabPage_DeviceSettings tabPage = m_oPlugInTabCtrl.TabPages[i] as TabPage_DeviceSettings;
					if ((tabPage != null) && (tabPage.SingleSequenz == oSingleSequenz))
					{
						m_oPlugInTabCtrl.SuspendLayout();

						// The selection state must be read before Remove, because removing the
						// page changes SelectedTab. A removed selected page is replaced by the
						// network manager page.
						bool bWasSelected = m_oPlugInTabCtrl.SelectedTab == tabPage;
						
						// Handlers and Tag are released before Dispose so the disposed page no
						// longer reacts to events or refers to its tree node.
						tabPage.RemoveEventHandlers();
						tabPage.Tag = null;
						m_oPlugInTabCtrl.TabPages.Remove(tabPage);
						tabPage.Dispose();
						tabPage = null;
						if (bWasSelected)
							SelectTabPage_NetworkManager();
						
						m_oPlugInTabCtrl.ResumeLayout();
						bRetVal = true;
					}
				}
				
				return bRetVal;
			}


			/// <summary>
			/// Ändert den Titel (unter TabPage_Device) Seite zum gegebenen SingleSequenz-Objekt [3.0]
			/// </summary>
			/// <param name="oSingleSequenz"></param>
			/// <returns></returns>
			public bool TabPage_DeviceSettings_SetTabName(SingleSequenz oSingleSequenz, string strNodeName)
			{
				if ((oSingleSequenz == null) || (strNodeName == null)) return false;
				if (m_oPlugInTabCtrl == null) return false;
				
				bool bRetVal = false;
				for (int i = 0; i < m_oPlugInTabCtrl.TabPages.Count && !bRetVal; i++)
				{
					TabPage_DeviceSettings tabPage = m_oPlugInTabCtrl.TabPages[i] as TabPage_DeviceSettings;
					if ((tabPage != null) && (tabPage.SingleSequenz == oSingleSequenz))
					{
						if (tabPage.Text != strNodeName)
						{
							m_oPlugInTabCtrl.SuspendLayout();
							tabPage.Text = strNodeName;
							m_oPlugInTabCtrl.ResumeLayout();
						}
						
						bRetVal = true;
					}
				}
				
				return bRetVal;
			}


		#endregion

		#region Zugriff auf TabPage für Archivierung - TabPage_ArchivRecord
			
			/// <summary>
			/// Archivdaten: Einzelseite zum gegebenen MultiSequenz holen [3.0]
			/// </summary>
			/// <param name="oMultiSequenz"></param>
			/// <returns></returns>
			public TabPage_ArchiveRecord GetTabPage_RecordArchive(MultiSequenz oMultiSequenz)
			{
				if ((m_oPlugInTabCtrl == null) || (oMultiSequenz == null)) return null;

				// Ab letzten Index zurück schauen ob Seite gefunden wird:
				for (int i = m_oPlugInTabCtrl.TabPages.Count - 1; i >= 0; i--)
				{
					TabPage_ArchiveRecord tabPage = m_oPlugInTabCtrl.TabPages[i] as TabPage_ArchiveRecord;
					if ((tabPage != null) && (tabPage.m_oMultiSequenz == oMultiSequenz))
						return tabPage;
				}

				return null;
			}


			/// <summary>
			/// Seite mit (TabPage_Archven) zu Property PlugInTabCtrl [3.0]
			/// </summary>
			/// <param name="strTabName"></param>
			/// <param name="oTreeNode"></param>
			/// <param name="oMultiSequenz"></param>
			/// <returns></returns>
			public TabPage_ArchiveRecord AddTabPage_ArchiveRecord(string strTabName, TreeNode oTreeNode,
				MultiSequenz oMultiSequenz)
			{
				if (m_oPlugInTabCtrl == null) return null;

				m_oPlugInTabCtrl.SuspendLayout();

				// Anlegen neue Seite als TabPage_ArchiveRecord mit Title 'tabName' für das MultiSequenz-Objekt [3.0]
				TabPage_ArchiveRecord tabPage = new TabPage_ArchiveRecord(strTabName, oMultiSequenz);

				// *** Seite 
				m_oPlugInTabCtrl.TabPages.Add(tabPage); // erzeugt neue TabPageArchveRecord
				tabPage.Parent = m_oPlugInTabCtrl; // Parent des TabPages muss gesetzt werden!
				tabPage.AddEventHandlers();
				tabPage.Tag = oTreeNode; // weiterleiten via ITabPage.Tag to "TreeNode"
				// Index 7 is the eighth icon loaded in LoadImages, TreeIcon_Play_ManagerCtrl.
				tabPage.ImageIndex = (int) eTabCtrlImageIndex.RecordedArchive_Player; // Bild soll in TabPage angezeigt werden
				
				tabPage.EnableDisplayUpdate = EnableDisplayUpdate;
				tabPage.DisplayUpdateControls();

				// SBOX-Playermanager anlegen - wenn noch nicht vorhanden [3.0]
				if (oMultiSequenz.Play_ManagerCtrl == null)
				{
					try
					{
						Play_ManagerCtrl oPlayerCtrl = new Play_ManagerCtrl(
							PlugInModule, 
							oMultiSequenz);
						oPlayerCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
						oMultiSequenz.Play_ManagerCtrl = oPlayerCtrl;
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLine("AddArchiveRecordControls - new Play_ManagerCtrl " + e.Message);
					}
				}

				// SBOX-Playermanager an die Seite TabPage_ArchiveRecord and hängen [3.0]
				// If creating it failed above, the page is returned without a player.
				if (oMultiSequenz.Play_ManagerCtrl != null)
				{
					if (   (!tabPage.Controls.Contains(oMultiSequenz.Play_ManagerCtrl))
						  )
						tabPage.Controls.Add(oMultiSequenz.Play_ManagerCtrl);
					oMultiSequenz.Play_ManagerCtrl.Parent = tabPage;
				}
				
				m_oPlugInTabCtrl.ResumeLayout();
				return tabPage;
			}
			
			/// <summary>
			/// Archiv von Puffer Anzeige ab-/ entfernen
			/// </summary>
			/// <param name="oMultiSequenz"></param>
			/// <returns></returns>
			public bool RemoveTabPage_RecordArchive(MultiSequenz oMultiSequenz)
			{
				TabPage_ArchiveRecord tabPage = GetTabPage_RecordArchive(oMultiSequenz);
				
				if (tabPage == null) return false;
				if (m_oPlugInTabCtrl == null) return false;

				m_oPlugInTabCtrl.SuspendLayout();

				// Read before removal for the same reason as with device pages. Here the fallback
				// selection is the archive manager page.
				bool bWasSelected = m_oPlugInTabCtrl.SelectedTab == tabPage;
				
				tabPage.RemoveEventHandlers();
				tabPage.Tag = null;
				m_oPlugInTabCtrl.TabPages.Remove(tabPage);
				tabPage.Dispose();
				tabPage = null;
				if (bWasSelected)
					SelectTabPage_ArchiveManager();

				m_oPlugInTabCtrl.ResumeLayout();
				return true;
			}


			/// <summary>
			/// Seite mit (TabPage_ArchiveRecord) wieder verwenden, Archiv von Puffer Anzeige wieder ab-/ beanspruchen
			/// Funktion holt erstmal TabPage_ArchiveRecord von letztem MultiSequenz als TabPage_ArchiveRecord [3.0]
			/// </summary>
			/// <param name="oMultiSequenz_Old"></param>
			/// <param name="strTabName_New"></param>
			/// <param name="oTreeNode_New"></param>
			/// <param name="oMultiSequenz_New"></param>
			/// <returns></returns>
			public TabPage_ArchiveRecord ReUseTabPage_ArchiveRecord(MultiSequenz oMultiSequenz_Old,
				string strTabName_New, TreeNode oTreeNode_New, MultiSequenz oMultiSequenz_New)
			{
				// The existing page is retargeted rather than recreated. Null is returned when the
				// old sequence has no page, and nothing is changed in that case.
				TabPage_ArchiveRecord oTabPage_Old = GetTabPage_RecordArchive(oMultiSequenz_Old);
				if (oTabPage_Old == null) return null;
				if (m_oPlugInTabCtrl == null) return null;

				oTabPage_Old.ReUseTabPage(strTabName_New, oTreeNode_New, oMultiSequenz_New);

				// SBOX-Playermanager an die neue Seite TabPage_ArchiveRecord and hängen [3.0]
				// an old TabPage_ArchiveRecord
				Play_ManagerCtrl oPlayerCtrl_Old = null;
				// The old sequence's player control is handed to the new sequence. If that
				// hand-over reports false or throws, it counts as not reused and a fresh control
				// may be created below.
				if (oMultiSequenz_Old != null)
				{
					oPlayerCtrl_Old = oMultiSequenz_Old.Play_ManagerCtrl as Play_ManagerCtrl;
					if (oPlayerCtrl_Old != null)
					{
						try
						{
							if (!oPlayerCtrl_Old.ReUsePlay_ManagerCtrl(
								oMultiSequenz_New, 
								oTabPage_Old)
								)
								oPlayerCtrl_Old = null;
						}
						catch (Exception e)
						{
							oPlayerCtrl_Old = null;
							System.Diagnostics.Trace.WriteLine("ReUseArchiveRecordControls - ReUsePlay_ManagerCtrl " + e.Message);
						}
					}
				}

				// SBOX-Playermanager an die Seite TabPage_ArchiveRecord and hängen [3.0]
				// an new TabPage_ArchiveRecord
				if ((oPlayerCtrl_Old == null) && (oMultiSequenz_New.Play_ManagerCtrl == null))
				{
					try
					{
						oPlayerCtrl_Old = new Play_ManagerCtrl(
							PlugInModule, 
							oMultiSequenz_New);
						oMultiSequenz_New.Play_ManagerCtrl = oPlayerCtrl_Old;
						oTabPage_Old.Controls.Add(oMultiSequenz_New.Play_ManagerCtrl);
						oMultiSequenz_New.Play_ManagerCtrl.Parent = oTabPage_Old;
						
						oPlayerCtrl_Old.Dock = System.Windows.Forms.DockStyle.Fill;
					}
					catch (Exception e)
					{
						System.Diagnostics.Trace.WriteLine("AddArchiveRecordControls - new Play_ManagerCtrl " + e.Message);
					}
				}

				return oTabPage_Old;
			}
			
			/// <summary>
			/// Seite mit (TabPage_Archven) zu Property PlugInTabCtrl [3.0]
			/// </summary>
			/// <param name="oMultiSequenz"></param>
			/// <param name="strNodeName"></param>
			/// <returns></returns>
			public bool TabPage_ArchiveRecord_SetTabName(MultiSequenz oMultiSequenz, string strNodeName)
			{
				TabPage_ArchiveRecord oTabPage = GetTabPage_RecordArchive(oMultiSequenz);

				if ((oTabPage == null) || (m_oPlugInTabCtrl == null) || (strNodeName == null)) return false;
				
				if (oTabPage.Text != strNodeName)
				{
					m_oPlugInTabCtrl.SuspendLayout();
					oTabPage.Text = strNodeName;
					m_oPlugInTabCtrl.ResumeLayout();
				}
				
				return true;
			}


			/// <summary>
			/// Zu einer Page kann mehr als ein MultiSequenz-Objekt gehören, daher muss diese ermittelt werden
			/// bei einem Wechsel der Seite im TabControl. Funktion holt visible MultiSequenz nach Index [3.0]
			/// </summary>
			/// <param name="iVisibleIndex"></param>
			/// <returns></returns>
			public MultiSequenz TabPage_ArchiveRecord_GetVisibleMultiSequenz(int iVisibleIndex)
			{
				// The index counts only archive pages that have a sequence, and skips all other
				// pages. Example: with pages [Main, Archive A, Device, Archive B], index 0 yields
				// A's sequence, index 1 yields B's, and index 2 yields null.
				if (m_oPlugInTabCtrl == null) return null;

				int iTabPageCount = m_oPlugInTabCtrl.TabPages.Count;
				int iIndex = 0; // index alle ...
				for (int i = 0; i < iTabPageCount; i++)
				{
					TabPage_ArchiveRecord tabPage = m_oPlugInTabCtrl.TabPages[i] as TabPage_ArchiveRecord;
					if ((tabPage != null) && (tabPage.m_oMultiSequenz != null))
					{
						iIndex++;
						
						// View-Mode-Seite gefunden
						if (iIndex - 1 == iVisibleIndex)
							return tabPage.m_oMultiSequenz;
					}
				}

				return null;
			}


		#endregion
		
		#region Zugriff auf TabPage "TabPage_Main" (Standard, Festes TabPage-Object)

			/// <summary>
			/// TabPage Main - Hauptseite (=> TabPage-Object)
			/// </summary>
			public System.Windows.Forms.TabPage TabPage_Main
			{
				get { return m_oTabPage_Main; }
			}

			public void SetTabPage_Main(System.Windows.Forms.TabPage oTabPage)
			{
				m_oTabPage_Main = oTabPage;
			}


			/// <summary>
			/// Selektiert die Seite im TabControl (PlugInTabCtrl)
			/// </summary>
			public void SelectTabPage_Main()
			{
				SelectedTab = m_oTabPage_Main;
			}


		#endregion

		#region Zugriff auf TabPage_NetworkManager (Standard, Festes TabPage-Object)

			/// <summary>
			/// TabPage_NetworkManager (=> TabPage-Object)
			/// </summary>
			public System.Windows.Forms.TabPage TabPage_NetworkManager
			{
				get { return m_oTabPage_NetworkManager; }
			}
			
			public void SetTabPage_NetworkManager(System.Windows.Forms.TabPage oTabPage)
			{
				m_oTabPage_NetworkManager = oTabPage;
			}


			/// <summary>
			/// Selektiert die Seite im TabControl (PlugInTabCtrl)
			/// </summary>
			public void SelectTabPage_NetworkManager()
			{
				SelectedTab = m_oTabPage_NetworkManager;
			}


		#endregion
			
		#region Zugriff auf TabPage_RecordManager (Standard, Festes TabPage-Object)

			/// <summary>
			/// TabPage_RecordManager (=> TabPage-Object)
			/// </summary>
			public System.Windows.Forms.TabPage TabPage_RecordManager
			{
				get { return m_oTabPage_RecordManager; }
			}

			public void SetTabPage_RecordManager(System.Windows.Forms.TabPage oTabPage)
			{
				m_oTabPage_RecordManager = oTabPage;
			}


			/// <summary>
			/// Selektiert die Seite im TabControl (PlugInTabCtrl)
			/// </summary>
			public void SelectTabPage_RecordManager()
			{
				SelectedTab = m_oTabPage_RecordManager;
			}


		#endregion
	
		#region Zugriff auf TabPage_ArchiveManager (Standard, Festes TabPage-Object)

			/// <summary>
			/// TabPage_Archiveanager (=> TabPage-Object)
			/// </summary>
			public System.Windows.Forms.TabPage TabPage_ArchiveManager
			{
				get { return m_oTabPage_ArchiveManager; }
			}

			public void SetTabPage_ArchiveManager(System.Windows.Forms.TabPage oTabPage)
			{
				m_oTabPage_ArchiveManager = oTabPage;
			}


			/// <summary>
			/// Selektiert die Seite im TabControl (PlugInTabCtrl)
			/// </summary>
			public void SelectTabPage_ArchiveManager()
			{
				SelectedTab = m_oTabPage_ArchiveManager;
			}


		#endregion
	
		#region Zugriff auf TabPage PlugIn-Seite (wiederverwendbares (ePlugInPage) WizardPanel)

			/// <summary>
			/// PlugInWizardPanel (=> System.Windows.Forms.Panel object)
			/// </summary>
			public System.Windows.Forms.Panel WizardPanel
			{
				get { return m_oPlugInWizardPanel; }
			}

		#endregion
	
		#region Selektion einer Seite im TabPage PlugInTabCtrl

			/// <summary>
			/// Selected gibt die gewählte (selektierte) Seite des TabControls TabControl im Framework
			/// zurück.
			/// </summary>
			/// <returns></returns>
			public virtual System.Windows.Forms.TabPage SelectedTab
			{
					
				get
				{
					if (m_oPlugInTabCtrl == null) return null;

					return  m_oPlugInTabCtrl.SelectedTab;
				}
				set
				{
					if (value == null) return;
					System.Windows.Forms.TabPage oTab = value;
				
					// The target must belong to the inner tab control. The frame tab is selected
					// first so the inner page actually becomes visible.
					if ((m_oFramePlugInTab_SBOX_M != null)
						&& (m_oPlugInTabCtrl != null) 
						&& (oTab != null) 
						&& (m_oPlugInTabCtrl.TabPages.Contains(oTab)))
					{
						// make sure, that the parent tabpage is selected:
						if (!m_oFramePlugInTab_SBOX_M.Selected)
							m_oFramePlugInTab_SBOX_M.Selected = true;

						// The page is only assigned when it differs from the current one, which
						// avoids a redundant SelectedIndexChanged round trip to the tree.
						if (oTab != m_oPlugInTabCtrl.SelectedTab)
							SelectTabPage(oTab);
					}
				}
			}
			
			/// <summary>
			/// Gibt zurück ob TabPage in PlugInTabCtrl enthalten ist
			/// </summary>
			/// <param name="tabPage"></param>
			/// <returns></returns>
			public bool Contains(System.Windows.Forms.TabPage oTabPage)
			{
				if ((oTabPage == null) || (m_oPlugInTabCtrl == null) ) return false;

				return m_oPlugInTabCtrl.TabPages.Contains(oTabPage);
			}


			/// <summary>
			/// Selektiert die angegebene Seite (iPage) im TabControl (PlugInTabCtrl)
			/// </summary>
			/// <param name="iPage">Index (Seite) im TabControl</param>
			public void SelectTabPage(int iPage)
			{
				if ((m_oFramePlugInTab_SBOX_M == null) || (m_oPlugInTabCtrl == null) ) return;

				// Out-of-range indices, including negative ones, are ignored silently.
				if (iPage >= 0 && iPage < m_oPlugInTabCtrl.TabPages.Count)
				{
					// make sure, that the parent tabpage is selected:
					if (!m_oFramePlugInTab_SBOX_M.Selected)
						m_oFramePlugInTab_SBOX_M.Selected = true;

					if (m_oPlugInTabCtrl.SelectedIndex != iPage)
						m_oPlugInTabCtrl.SelectedIndex = iPage;
				}
			}


			/// <summary>
			/// Selektiert die angegebene Seite (oTabPage) im TabControl (PlugInTabCtrl)
			/// </summary>
			/// <param name="iPage">Referenz auf TabPage</param>
			public void SelectTabPage(System.Windows.Forms.TabPage oTabPage)
			{
				if ((m_oFramePlugInTab_SBOX_M == null) || (m_oPlugInTabCtrl == null) ) return;
				if (oTabPage == null) return;

				if (m_oPlugInTabCtrl.TabPages.Contains(oTabPage))
				{
					// make sure, that the parent tabpage is selected:
					if (!m_oFramePlugInTab_SBOX_M.Selected)
						m_oFramePlugInTab_SBOX_M.Selected = true;

					if (m_oPlugInTabCtrl.SelectedTab != oTabPage)
						m_oPlugInTabCtrl.SelectedTab = oTabPage;
				}
			}


			/// <summary>
			/// Selektiert die angegebene Seite (oSingleSequenz) im TabControl (PlugInTabCtrl)
			/// </summary>
			/// <param name="oSingleSequenz"></param>
			public void SelectPage(SingleSequenz oSingleSequenz)
			{
				if (m_oPlugInTabCtrl == null) return;
				if (oSingleSequenz == null) return;

				int iTabPageCount = m_oPlugInTabCtrl.TabPages.Count;
				bool bFound = false;
				for (int i = 0; i < iTabPageCount && !bFound; i++)
				{
					System.Windows.Forms.TabPage oTabPage = m_oPlugInTabCtrl.TabPages[i];
					if (oTabPage is TabPage_DeviceSettings)
					{
						TabPage_DeviceSettings oTabPage_Device = (TabPage_DeviceSettings) oTabPage;
						if (oTabPage_Device.SingleSequenz == oSingleSequenz)
						{
							SelectTabPage(oTabPage);
							bFound = true;
						}
					}
				}
			}


			/// <summary>
			/// Selektiert die angegebene Seite (oMultiSequenz) im TabControl (PlugInTabCtrl)
			/// </summary>
			/// <param name="oMultiSequenz"></param>
			public void SelectPage(MultiSequenz oMultiSequenz)
			{
				if (m_oPlugInTabCtrl == null) return;
				
				// With no page for this sequence, the page of the first visible archive sequence
				// is handed over to it through the module. The lookup then runs again to find the
				// retargeted page.
				TabPage_ArchiveRecord oTabPage = GetTabPage_RecordArchive(oMultiSequenz);
				if (oTabPage == null)
				{
					// keine ReUse-Seite verfügbar, letzte (erste) MultiSequenz auswählen und holen:
					MultiSequenz oActiveMultiSequenz = TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
					PlugInModule.ReUseArchiveRecordControls(
						oActiveMultiSequenz, 
						oMultiSequenz);

					oTabPage = GetTabPage_RecordArchive(oMultiSequenz);
				}

				// The page can still be missing here, for example when no archive page exists at
				// all; then nothing is selected.
				if (oTabPage != null)
					SelectTabPage(oTabPage);
			}

		#endregion

		#region Allgemeine Funktionen für TabPages allen Ebene

			/// <summary>
			/// Löscht alle Pages in allen TabControls des TabControls.
			/// </summary>
			public int DeleteTabControls()
			{
				if (m_oPlugInTabCtrl == null) return 0;

				m_oPlugInTabCtrl.SuspendLayout();

				// Pages are removed from the end backwards so that removing one does not shift the
				// indices still to be visited.
				for (int i = m_oPlugInTabCtrl.TabPages.Count - 1; i >= 0;  i--)
				{
					System.Windows.Forms.TabPage oTab = m_oPlugInTabCtrl.TabPages[i];

					if (!oTab.IsDisposed) // if TabPage isn't already disposed!
					{
						oTab.Hide();
						m_oPlugInTabCtrl.TabPages.Remove(oTab);
						oTab.Dispose();
						oTab = null;
					}
				}

				m_oPlugInTabCtrl.ResumeLayout();
				// The return value is 1 whenever the inner tab control exists, however many pages
				// were removed.
				return 1;
			}

		#endregion


			#region Output-TabPage-Funktionen

			/// <summary>
			/// Generiert die Output-Tab-Page-Seite im TabControl tbcOutputTab.
			/// Die Write-Tab-Page-Seite ist ab jetzt das ausgewaehlte Objekt.
			/// Sollte die Seite nicht vorhanden sein wird sie erzeugt.
			/// </summary>
			/// <param name="tabOutputCtrl">TabControl fuer die Werteingabe</param>
			public void GenerateOutputPage(ITabControl tbcOutputTab)
			{
				if (tbcOutputTab == null)
					return;

				// When a different output tab control is passed, the page and handlers on the
				// previous control are removed before switching.
				if ((m_oFrameOutputTabCtrl != null)
					&& (m_oFrameOutputTabCtrl != tbcOutputTab))
					DeleteOutputPages();

				m_oFrameOutputTabCtrl = tbcOutputTab;

				if (m_oFrameOutputTabCtrl != null)
				{
					m_oFrameOutputTabCtrl.SelectionChanged += new Zallevia.TORNETOR.Interfaces.Gui.SelectTabHandler(OnSelectOutputTabHandler);
					if ((m_oFrameOutputTabCtrl.Control != null)
						&& (m_oFrameOutputTabCtrl.Control.Parent != null))
						m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged += new EventHandler(OnOutputHandlerVisibleChanged);
				}

				// The output page is only created while the module has an active MultiSequenz.
				// Without one, only the handlers are attached.
				if ((m_oPlugInModule.ActiveMultiSequenz != null) && (m_oFrameOutputTabCtrl != null))
				{
					// Output-Seite anlegen:
					if (m_oOutputTabPage == null)
					{
						m_oOutputTabPage = m_oFrameOutputTabCtrl.CreateTabPage();
						m_oOutputTabPage.Name = "Ausgabe";
						m_oOutputTabPage.AccessibleName = "Ausgabe";
						// The title is translated when the page is created and again in Translate.
						// The German text is the fallback used when no translation exists.
						m_oOutputTabPage.Title = PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle", "Video-Ausgabe");
					}

					// The Contains check makes repeated calls leave a single output page in the
					// control.
					if ((m_oOutputTabPage != null) && (!m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage)))
					{
						m_oFrameOutputTabCtrl.TabPages.Add(m_oOutputTabPage);

						// OutputPage-Control anlegen:
						if (m_oOutputPage == null)
							m_oOutputPage = new OutputPage(m_oPlugInModule);

						if (!m_oOutputTabPage.Controls.Contains(m_oOutputPage))
							m_oOutputTabPage.Controls.Add(m_oOutputPage);
                        
						m_oOutputPage.Dock	= System.Windows.Forms.DockStyle.Fill; 
                        m_oOutputPage.EnableDisplayUpdate = EnableDisplayUpdate;
						m_oOutputPage.Show();

						// select new createda tab page:
						m_oFrameOutputTabCtrl.SelectedTab = m_oOutputTabPage;

						PlugInModule.AddHelpSupport(m_oOutputPage);
					}
				}
			}

			/// <summary>
			/// Loeschen der Write-Tab-Page-Seite im WriteTabControl (OutputTapPage-Methode) [2.0].
			/// Sollte die Seite nicht vorhanden sein wird nichts gemacht.
			/// </summary>
			public int DeleteOutputPages()
			{
				if (m_oFrameOutputTabCtrl == null)
					return 0;

				if (m_oFrameOutputTabCtrl != null)
				{
					m_oFrameOutputTabCtrl.SelectionChanged -= new Zallevia.TORNETOR.Interfaces.Gui.SelectTabHandler(OnSelectOutputTabHandler);
					if ((m_oFrameOutputTabCtrl.Control != null)
						&& (m_oFrameOutputTabCtrl.Control.Parent != null))
						m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged -= new EventHandler(OnOutputHandlerVisibleChanged);
				}

				if (m_oOutputTabPage != null)
				{
					// A page that is already disposed is only forgotten. A page that is not in the
					// control is disposed without removal.
					if (!m_oOutputTabPage.IsDisposed)
						if (m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage))
						{
							// The OutputPage control is disposed together with the tab page, and a
							// later GenerateOutputPage creates a new one.
							if (m_oOutputTabPage.Controls.Contains(m_oOutputPage))
							{
								m_oOutputTabPage.Controls.Remove(m_oOutputPage);
								m_oOutputPage.Dispose();
								m_oOutputPage = null;
							}
							
							m_oFrameOutputTabCtrl.TabPages.Remove(m_oOutputTabPage);
							m_oOutputTabPage.Dispose();
						}
						else
							m_oOutputTabPage.Dispose();

					m_oOutputTabPage = null;
				}
				// The return value is 1 whenever an output control exists, even if there was no
				// page to delete.
				return 1;
			}
			
			/// <summary>
			/// Updates Ouput-Tab, if visible
			/// </summary>
			public void UpdateOutputPages()
			{
				// Output updates are skipped while display updates are vetoed, and also when the
				// output tab page is not visible.
				if (!m_bEnableDisplayUpdate) return;

				if ((m_oFrameOutputTabCtrl != null) 
					&& (m_oOutputTabPage != null)
					&& (m_oOutputPage != null) )
					if (m_oOutputTabPage.Visible)
						m_oOutputPage.DisplayUpdateControls();
			}

			#endregion

			/// <summary>
			/// Setzt den Titel des Rahmentabs auf den Netzwerknamen.
			/// </summary>
			/// <param name="strNetworkName"></param>
			public void SetNetworkName(string strNetworkName)
			{
				// This requires GenerateFramePlugInTab_SBOX_M to have created the frame tab first;
				// there is no null check here.
				m_oFramePlugInTab_SBOX_M.Title = strNetworkName;
			}

		#region Language Support

		public virtual void OnLanguageChanged(object sender, System.EventArgs e)
		{
			Translate();
		}

        /// <summary>
        /// When called from the constructor, none of these pages exist yet, so nothing is set. The
        /// texts are applied on each later LanguageChanged.
        /// </summary>
        protected void Translate()
		{
			if (PlugInModule != null)
			{
				if (m_oTabPage_NetworkManager != null)
					m_oTabPage_NetworkManager.Text		= PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
				if (m_oTabPage_RecordManager != null)
					m_oTabPage_RecordManager.Text		= PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
				if (m_oTabPage_ArchiveManager != null)
					m_oTabPage_ArchiveManager.Text		= PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
				if (m_oOutputTabPage != null)
					m_oOutputTabPage.Title				= PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle", "Video-Ausgabe");
			}
		}
		
		#endregion
		
		#region Enable-Display-Controller

			/// <summary>
			/// Gibt Status auf internes Veto zu Update auf Controls zurück.
			/// </summary>
			public bool EnableDisplayUpdate
			{
				get { return m_bEnableDisplayUpdate; }
			}
			
			/// <summary>
			/// Regelt internes Veto zu Update auf Controls.
			/// </summary>
			/// <param name="bEnable"></param>
			public void SetEnableDisplayUpdate(bool bEnable)
			{
				// Without the inner tab control, the call returns before storing the flag, so the
				// veto keeps its previous value.
				if (m_oPlugInTabCtrl == null) return;
				m_bEnableDisplayUpdate = bEnable;
				
                int iTCCount = m_oPlugInTabCtrl.TabPages.Count;
                for (int iTC = 0; iTC < iTCCount; iTC++)
                {
                    System.Windows.Forms.TabPage oTabPageBase = m_oPlugInTabCtrl.TabPages[iTC];
                    ITabPage_BasicCtrl_V0101 oTabPageBasic = oTabPageBase as ITabPage_BasicCtrl_V0101;
                    if (oTabPageBasic != null)
                        oTabPageBasic.EnableDisplayUpdate = bEnable;
                    
                    // Direct child controls of every page get the flag as well, because some pages
                    // host their logic in a child control rather than in the page.
                    int iControlsCount = oTabPageBase.Controls.Count;
                    for (int i = 0; i < iControlsCount; i++)
                    {
                        ITabPage_BasicCtrl_V0101 oControlBasic = oTabPageBase.Controls[i] as ITabPage_BasicCtrl_V0101;
                        if (oControlBasic != null)
                            oControlBasic.EnableDisplayUpdate = bEnable;
                    }
                }

                // The output page sits in the frame's output control, not in the inner tab
                // control, so it is set separately.
                if (m_oOutputPage != null)
                    m_oOutputPage.EnableDisplayUpdate = bEnable;
			}

			/// <summary>
			/// Update controls in all tabs.
			/// </summary>
			public void UpdateControls()
			{
				if (m_oPlugInTabCtrl == null) return;
				
				if (!m_bEnableDisplayUpdate) return;
				
				// selected page to update:
				int iTabPageCount = m_oPlugInTabCtrl.TabPages.Count;
				
				// Only the selected page is refreshed. If that page is not an ITabPage_BasicCtrl,
				// its direct child controls are refreshed instead.
				System.Windows.Forms.TabPage oTabPageSel = m_oPlugInTabCtrl.SelectedTab;
				if (oTabPageSel != null)
				{
					ITabPage_BasicCtrl oTabPageBasic = oTabPageSel as ITabPage_BasicCtrl;
					if (oTabPageBasic != null)
						oTabPageBasic.DisplayUpdateControls();
					else
					{
						int iControlsCount = oTabPageSel.Controls.Count;
						for (int i = 0; i < iControlsCount; i++)
						{
							ITabPage_BasicCtrl oControlBasic = oTabPageSel.Controls[i] as ITabPage_BasicCtrl;
							if (oControlBasic != null)
								oControlBasic.DisplayUpdateControls();
						}
					}
				}
				
				// 2.0 - Update output pages
				UpdateOutputPages();

				// Eventhandler
				DisplayUpdate_Raise();
			}
			
			// Update - notification interface for positioning controllers
			public event EventHandler DisplayUpdate;
			
			public void DisplayUpdate_Raise()
			{
				// Subscribers are not notified while the display update veto is active.
				if (!m_bEnableDisplayUpdate) return;
				if (DisplayUpdate != null)
					DisplayUpdate(this, null);
			}
			
		#endregion

        #region Preferences

			/// <summary>
			/// Persistente Hilfsklasse zur Systemverwaltung laden [3.0]
			/// Suche ueber strFamilyPath.
			/// </summary>
			/// <param name="strFamilyPath"></param>
			public void LoadPreferences(string strFamilyPath)
			{
				if (m_oPlugInModule == null) return;

				Preferences oPref = m_oPlugInModule.Preferences;
				if (oPref != null)
				{
					// Device/System Controllers
					if (m_oPlugInTabCtrl != null) // FramePlugInTab_SBOX_M
					{
						int iTabPages = m_oPlugInTabCtrl.TabPages.Count;
						for (int i = 0; i < iTabPages; i++)
						{
							// Each page handles its own preferences if it implements
							// ITabPage_BasicCtrl. Otherwise its direct child controls are asked,
							// and deeper controls are never reached.
							System.Windows.Forms.TabPage oTabPageBase = m_oPlugInTabCtrl.TabPages[i];
							ITabPage_BasicCtrl oTabPageBasic = oTabPageBase as ITabPage_BasicCtrl;
							if (oTabPageBasic != null)
								oTabPageBasic.LoadPreferences(strFamilyPath);
							else
							{
								int iControlsCount = oTabPageBase.Controls.Count;
								for (int j = 0; j < iControlsCount; j++)
								{
									ITabPage_BasicCtrl oControlBasic = oTabPageBase.Controls[j] as ITabPage_BasicCtrl;
									if (oControlBasic != null)
										oControlBasic.LoadPreferences(strFamilyPath);
								}
							}
						}
					}
						
					// Multi Output - subpages (2.0)
					if (m_oFrameOutputTabCtrl != null)
					{
						int iOutputPages = m_oFrameOutputTabCtrl.TabPages.Count;
						for (int i = 0; i < iOutputPages; i++)
						{
							// Output pages are never checked themselves, only their direct child
							// controls.
							ITabPage oTabPageBase = m_oFrameOutputTabCtrl.TabPages[i];
							int iControlsCount = oTabPageBase.Controls.Count;
							for (int j = 0; j < iControlsCount; j++)
							{
								ITabPage_BasicCtrl oControlBasic = oTabPageBase.Controls[j] as ITabPage_BasicCtrl;
								if (oControlBasic != null)
									oControlBasic.LoadPreferences(strFamilyPath);
							}
						}
					}
				}
			}

			/// <summary>
			/// Persistente Daten speichern [3.0]
			/// Suche ueber strFamilyPath.
			/// </summary>
			/// <param name="strFamilyPath"></param>
			public void SavePreferences(string strFamilyPath)
			{
				if (m_oPlugInModule == null) return;

				Preferences oPref = m_oPlugInModule.Preferences;
				if (oPref != null)
				{
					// Device/System Controllers
					if (m_oPlugInTabCtrl != null) // FramePlugInTab_SBOX_M
					{
						int iTabPages = m_oPlugInTabCtrl.TabPages.Count;
						for (int i = 0; i < iTabPages; i++)
						{
							// This uses the same page-or-children rule as LoadPreferences, so
							// saving and loading reach the same objects.
							System.Windows.Forms.TabPage oTabPageBase = m_oPlugInTabCtrl.TabPages[i];
							ITabPage_BasicCtrl oTabPageBasic = oTabPageBase as ITabPage_BasicCtrl;
							if (oTabPageBasic != null)
								oTabPageBasic.SavePreferences(strFamilyPath);
							else
							{
								int iControlsCount = oTabPageBase.Controls.Count;
								for (int j = 0; j < iControlsCount; j++)
								{
									ITabPage_BasicCtrl oControlBasic = oTabPageBase.Controls[j] as ITabPage_BasicCtrl;
									if (oControlBasic != null)
										oControlBasic.SavePreferences(strFamilyPath);
								}
							}
						}
					}

					// Multi Output - subpages (2.0)
					if (m_oFrameOutputTabCtrl != null)
					{
						int iOutputPages = m_oFrameOutputTabCtrl.TabPages.Count;
						for (int i = 0; i < iOutputPages; i++)
						{
							ITabPage oTabPageBase = m_oFrameOutputTabCtrl.TabPages[i];
							int iControlsCount = oTabPageBase.Controls.Count;
							for (int j = 0; j < iControlsCount; j++)
							{
								ITabPage_BasicCtrl oControlBasic = oTabPageBase.Controls[j] as ITabPage_BasicCtrl;
								if (oControlBasic != null)
									oControlBasic.SavePreferences(strFamilyPath);
							}
						}
					}
				}
			}
		#endregion
	}
}
