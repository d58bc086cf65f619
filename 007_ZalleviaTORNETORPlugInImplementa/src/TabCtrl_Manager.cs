/*
 * Manages the plug-in's user interface inside a host frame: one page in the host's main tab
 * control that holds an inner WinForms TabControl, and one output page in the host's output tab
 * control. Callers first pass the host tab control to InitializeTabCtrl_Manager and then build the
 * frame page with GenerateFramePlugInTab_SBOX_M; until then the add, remove and select methods
 * return null or false, or do nothing. Device-settings pages and archive-record pages are found by
 * scanning the inner pages for their SingleSequenz or MultiSequenz object, and inner tab switches
 * are passed to PlugInModule.TreeCtrl_Manager.SelectNode. The output page is built or torn down
 * through SetPluginActivationState and reports its selection and visibility through events. A
 * display-update flag, set by SetEnableDisplayUpdate, is copied into the pages and gates
 * UpdateControls, UpdateOutputPages and the DisplayUpdate event.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Zallevia.Common;
using Zallevia.Common.HelpSupport;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.Interfaces.Gui;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	public class TabCtrl_Manager
	{
		#region ================================ PrivateDataMembers ================================
		/// <summary>
		/// Owning module; it supplies resources, translation, help support, preferences, the tree
		/// manager and the archive list. It is set by the constructor, which rejects null.
		/// </summary>
		private PlugInModule_SBOX_M m_oPlugInModule;
		/// <summary>
		/// Host's main tab control, stored by InitializeTabCtrl_Manager.
		/// GenerateFramePlugInTab_SBOX_M returns without effect while it is null.
		/// </summary>
		private ITabControl m_oFrameTabCtrl = null;
		/// <summary>
		/// Host's output tab control, set by GenerateOutputPage. DeleteOutputPages keeps it, so
		/// SetPluginActivationState(true) can rebuild the output page in the same control.
		/// </summary>
		private ITabControl m_oFrameOutputTabCtrl = null;
		/// <summary>
		/// Page this class created in the output tab control. It is null until an active multi
		/// sequence exists, and null again after DeleteOutputPages.
		/// </summary>
		private ITabPage m_oOutputTabPage = null;
		/// <summary>
		/// Content control docked in m_oOutputTabPage. It is created once and reused for as long as
		/// DeleteOutputPages does not dispose it.
		/// </summary>
		private OutputPage m_oOutputPage = null;
		/// <summary>
		/// Page added to the host's main tab control. It hosts m_oPlugInTabCtrl and is selected
		/// before any inner page is selected.
		/// </summary>
		private ITabPage m_oFramePlugInTab_SBOX_M = null;
		/// <summary>
		/// Inner tab control that holds the management, device-settings and archive-record pages.
		/// Almost every method returns early while it is null.
		/// </summary>
		private TabControl m_oPlugInTabCtrl = null;
		protected Splitter m_oSplitter = null;
		private TabPage m_oTabPage_Main = null;
		private Panel m_oPlugInWizardPanel = null;
		private string m_strFrameWorkTitle = "";
		#endregion

		#region ================================ PublicMembers ================================
		public ITabPage FramePlugInTab_SBOX_M
		{
			get
			{
				return m_oFramePlugInTab_SBOX_M;
			}
		}
		
		public TabControl PlugInTabCtrl
		{
			get
			{
				return m_oPlugInTabCtrl;
			}
		}

		public Panel WizardPanel
		{
			get
			{
				return m_oPlugInWizardPanel;
			}
		}
		#endregion


		#region ================================ Konstruktoren =================================
		/// <summary>
		/// Rejects a null module. Event hooking and translation run here, before any tab control or
		/// page exists.
		/// </summary>
		public TabCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
		{
			if(oPlugInModule == null)
				throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TabCtrl_Manager(): Contructor was called with null reference");
			m_oPlugInModule = oPlugInModule;
			AddEventHandlers();
			Translate();
		}
		
		~TabCtrl_Manager() 
		{
			RemoveEventHandlers();
			m_oPlugInModule = null;
		}
		#endregion


		#region ================================ PublicMembers ================================
		public PlugInModule_SBOX_M PlugInModule
		{
			get
			{
				return m_oPlugInModule;
			}
		}
		
		/// <summary>
		/// Suspends layout on both the inner tab control and the frame page and sets
		/// m_bLayoutSuspended. While that flag is set, OnSelectedIndexChanged ignores tab switches,
		/// so the tree is not synced to intermediate selections until ResumeLayout.
		/// </summary>
		public void SuspendLayout()
		{
			if(m_oPlugInTabCtrl != null)
				m_oPlugInTabCtrl.SuspendLayout();
			if(m_oFramePlugInTab_SBOX_M != null)
				m_oFramePlugInTab_SBOX_M.SuspendLayout();
			m_bLayoutSuspended = true;
		}
		/// <summary>
		/// Resumes the layout suspended by SuspendLayout and clears the flag. Selection changes
		/// made in between are not replayed to the tree.
		/// </summary>
		public void ResumeLayout()
		{
			if(m_oPlugInTabCtrl != null)
				m_oPlugInTabCtrl.ResumeLayout();
			if(m_oFramePlugInTab_SBOX_M != null)
				m_oFramePlugInTab_SBOX_M.ResumeLayout();
			m_bLayoutSuspended = false;
		}
		
		/// <summary>
		/// Activation rebuilds the output page in the output tab control remembered from an earlier
		/// GenerateOutputPage call; if no control was ever given, GenerateOutputPage returns at
		/// once. Deactivation removes the page and raises OutputTabPageDeSelected so that listeners
		/// stop treating the output as shown.
		/// </summary>
		public void SetPluginActivationState(bool bActivate)
		{
			if(bActivate)
			{
				GenerateOutputPage(m_oFrameOutputTabCtrl);
			}
			else
			{
				DeleteOutputPages();
				if (OutputTabPageDeSelected != null)
					OutputTabPageDeSelected(this, null);
			}
		}
		
		public event EventHandler SelectedOutputTabChanged;
		public event EventHandler OutputTabPageSelected;
		public event EventHandler OutputTabPageDeSelected;
		/// <summary>
		/// Handles a selection change in the host's output tab control. SelectedOutputTabChanged
		/// fires on every change. OutputTabPageDeSelected is raised only when the old page was the
		/// output page; otherwise OutputTabPageSelected is raised when the output page has just
		/// become current.
		/// </summary>
		private void OnSelectOutputTabHandler(ITabControl sender, 
											 ITabPage oldPage, ITabPage newPage)
		{
			if (SelectedOutputTabChanged != null)
			{
				SelectedOutputTabChanged(this, null);
			}
			if(oldPage == m_oOutputTabPage && newPage != this)
			{
				if (OutputTabPageDeSelected != null)
					OutputTabPageDeSelected(this, null);
			}
			else if(oldPage != m_oOutputTabPage && newPage == m_oOutputTabPage)
			{
				if (OutputTabPageSelected != null)
					OutputTabPageSelected(this, null);
			}
		}
		
		/// <summary>
		/// True only when the output tab control exists and its selected tab is the page created by
		/// GenerateOutputPage; false before any output page has been generated.
		/// </summary>
		public bool IsOutputTabSelected()
		{
			if(m_oFrameOutputTabCtrl != null)
			{
				if(m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Reacts to the output tab control's parent being shown or hidden. Showing raises
		/// OutputTabPageSelected only if the output page is the selected tab; hiding raises
		/// OutputTabPageDeSelected whatever is selected.
		/// </summary>
		protected void OnOutputHandlerVisibleChanged(object sender, EventArgs e)
		{
			if( m_oFrameOutputTabCtrl != null &&
				m_oFrameOutputTabCtrl.Control != null &&
				m_oFrameOutputTabCtrl.Control.Parent != null )
			{
				if(m_oFrameOutputTabCtrl.Control.Parent.Visible == true)
				{
					if(m_oFrameOutputTabCtrl.SelectedTab == m_oOutputTabPage)
					{
						if (OutputTabPageSelected != null)
						OutputTabPageSelected(this, null);
					}
				}
				else
				{
					if (OutputTabPageDeSelected != null)
						OutputTabPageDeSelected(this, null);
				}
			}
		}
		
		/// <summary>
		/// Builds the plug-in's frame page and its inner tab control. It does nothing until
		/// InitializeTabCtrl_Manager has stored the host tab control.
		/// </summary>
		public void GenerateFramePlugInTab_SBOX_M(string strFrameWorkTitle)
		{
			if( m_oFrameTabCtrl == null )
				return;
			m_oFramePlugInTab_SBOX_M = m_oFrameTabCtrl.CreateTabPage();
			if( m_oFramePlugInTab_SBOX_M != null )
			{
				m_oFramePlugInTab_SBOX_M.Control.Dock = DockStyle.Fill;
				// The frame tab gets its own 16x16 image list holding one embedded bitmap, with
				// white drawn transparent, used as image index 0.
				m_oFramePlugInTab_SBOX_M.ImageList = new ImageList();
				m_oFramePlugInTab_SBOX_M.ImageList.ImageSize = new System.Drawing.Size(16, 16);
				m_oFramePlugInTab_SBOX_M.ImageList.Images.Add(System.Drawing.Image.FromStream((System.IO.Stream)m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.Network.bmp")));
				m_oFramePlugInTab_SBOX_M.ImageList.TransparentColor = System.Drawing.Color.White;
				m_oFramePlugInTab_SBOX_M.ImageIndex = 0;
				m_oFramePlugInTab_SBOX_M.Name = "OFramePlugInTab_SBOX_M";
				m_oFramePlugInTab_SBOX_M.Title = strFrameWorkTitle;
				m_strFrameWorkTitle = strFrameWorkTitle;
				m_oFrameTabCtrl.TabPages.Add(m_oFramePlugInTab_SBOX_M);

					{
						m_oPlugInTabCtrl = new TabControl();
						if(m_oPlugInTabCtrl != null)
						{
							m_oFramePlugInTab_SBOX_M.Controls.Add(m_oPlugInTabCtrl);
							m_oPlugInTabCtrl.Name = "OPlugInTabCtrl";
							m_oPlugInTabCtrl.Dock = DockStyle.Fill;
							// A freshly created TabControl has no image list, so one is made here.
							// LoadImages then appends its eight bitmaps at indices 0 to 7, and the
							// ImageIndex values used by the AddTabPage methods refer to these.
							if (m_oPlugInTabCtrl.ImageList == null)
							{
								IContainer oContainer = new System.ComponentModel.Container();
								m_oPlugInTabCtrl.ImageList = new System.Windows.Forms.ImageList(oContainer);
							}
							if(m_oPlugInTabCtrl.ImageList != null)
								LoadImages(m_oPlugInTabCtrl.ImageList);
							// Help support is attached to the whole inner tab control here;
							// AddTabPage also attaches it to each page.
							PlugInModule.AddHelpSupport(PlugInTabCtrl);
						}
					}
			}
		}

		/// <summary>
		/// Removes the frame page from the host's tab control. The field and the inner tab control
		/// are kept, so the selection methods still see them.
		/// </summary>
		public void RemoveFramePlugInTab_SBOX_M()
		{
			if(m_oFramePlugInTab_SBOX_M != null)
			{
				m_oFrameTabCtrl.TabPages.Remove(m_oFramePlugInTab_SBOX_M);
			}
		}

		/// <summary>
		/// Appends eight embedded bitmaps in a fixed order: 0 TORNETORMotion, 1 network control, 2
		/// network control offline, 3 property control, 4 property control offline, 5 record
		/// manager, 6 record archive, 7 play manager. These indices hold only when the list starts
		/// empty, as the list created in GenerateFramePlugInTab_SBOX_M does.
		/// </summary>
		public void LoadImages(ImageList oImgList)
		{
			if(oImgList != null)
			{
				oImgList.TransparentColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.White);
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_TORNETORMotion.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp")));
				oImgList.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp")));
			}
		}

		/// <summary>
		/// Unhooks first so that repeated calls do not add the handlers twice; removing with a new
		/// delegate works because delegates compare equal by target and method. At construction
		/// m_oPlugInTabCtrl is still null, so only LanguageChanged is hooked. The inner tab
		/// control's SelectedIndexChanged is hooked only if this method runs again after
		/// GenerateFramePlugInTab_SBOX_M.
		/// </summary>
		public void AddEventHandlers()
		{
			this.RemoveEventHandlers();
			if(m_oPlugInTabCtrl != null)
			{
				m_oPlugInTabCtrl.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
			}
			if(m_oPlugInModule != null)
			{
				m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);
			}
		}

		/// <summary>
		/// Counterpart of AddEventHandlers; each unsubscribe is skipped while its source is null.
		/// </summary>
		public void RemoveEventHandlers()
		{
			if(m_oPlugInTabCtrl != null)
			{
				m_oPlugInTabCtrl.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);
			}
			if(m_oPlugInModule != null)
			{
				m_oPlugInModule.LanguageChanged -= new EventHandler(OnLanguageChanged);
			}
		}

		public event EventHandler SelectedIndexChanged;
		private bool m_bLayoutSuspended = false;
		/// <summary>
		/// Mirrors an inner tab switch to the tree by passing the newly selected tab to
		/// TreeCtrl_Manager.SelectNode, then forwards the event with the original sender. The
		/// switch is ignored while layout is suspended through this class.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			if(m_bLayoutSuspended == true)
				return;
			if(sender == m_oPlugInTabCtrl)
			{
				TabControl oTabCtrl = sender as TabControl;
				if(oTabCtrl != null)
					m_oPlugInModule.TreeCtrl_Manager.SelectNode(oTabCtrl.SelectedTab);

				if(SelectedIndexChanged != null)
					SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// Only stores the host tab control; it must be called before
		/// GenerateFramePlugInTab_SBOX_M.
		/// </summary>
		public void InitializeTabCtrl_Manager(ITabControl oFrameTabCtrl)
		{
			this.m_oFrameTabCtrl = oFrameTabCtrl;
		}

		/// <summary>
		/// Creates a generic page under the inner tab control. The enum value is cast to an index
		/// into the image list filled by LoadImages, Tag keeps the tree node, and Name carries the
		/// help name used by AddHelpSupport. Returns null while the inner tab control does not
		/// exist.
		/// </summary>
		public TabPage AddTabPage(string strTabName, string strTabPageHelpName, eTabCtrlImageIndex eImageIndex, Zallevia.Common.HelpSupport.Help.CTreeNode oTreeNode)
		{
			if(m_oPlugInTabCtrl == null)
				return null;
			m_oPlugInTabCtrl.SuspendLayout();
     			TabPage_Basic oTabPage = new TabPage_Basic(strTabName);
			m_oPlugInTabCtrl.TabPages.Add(oTabPage);
			oTabPage.Parent = m_oPlugInTabCtrl;
			oTabPage.ImageIndex = (int)eImageIndex;
			oTabPage.Tag = oTreeNode;
			oTabPage.Name = strTabPageHelpName;
			m_oPlugInModule.AddHelpSupport(oTabPage);
			oTabPage.AddEventHandlers();
			// New pages copy the current display-update flag, so a page added while updates are
			// disabled also starts disabled.
			oTabPage.EnableDisplayUpdate = EnableDisplayUpdate;
			m_oPlugInTabCtrl.ResumeLayout();
			return oTabPage;
		}
		/// <summary>
		/// Returns true after removing help support from a page of the inner tab control, then
		/// removing and disposing that page. A page that is not in the control, or any page when no
		/// inner tab control exists, is still disposed; a trace line is written and false is
		/// returned.
		/// </summary>
		public bool RemoveTabPage(TabPage oTabPage)
		{
			if(oTabPage == null)
				return false;
			if(m_oPlugInTabCtrl != null)
			{
				if(m_oPlugInTabCtrl.TabPages.Contains(oTabPage))
				{
					m_oPlugInModule.RemoveHelpSupport(oTabPage);
					m_oPlugInTabCtrl.SuspendLayout();
					m_oPlugInTabCtrl.TabPages.Remove(oTabPage);
					oTabPage.Dispose();
					m_oPlugInTabCtrl.ResumeLayout();
					return true;
				}
			}
			Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			oTabPage.Dispose();
			return false;
		}


		#region ========================= Functions For Sequenz_TabPage =========================
		/// <summary>
		/// Creates a device-settings page bound to one SingleSequenz. Image index 3 is the
		/// property-control bitmap from LoadImages. The page fills its controls once right away
		/// through DisplayUpdateControls.
		/// </summary>
		public TabPage_DeviceSettings AddTabPage_DeviceSettings(string strTabName, TreeNode oTreeNode, SingleSequenz oSingleSequenz)
		{
			if(m_oPlugInTabCtrl == null)
				return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TabPage_DeviceSettings pageDevice = new TabPage_DeviceSettings(strTabName, oSingleSequenz);
			m_oPlugInTabCtrl.TabPages.Add(pageDevice);
			pageDevice.Parent = m_oPlugInTabCtrl;
			pageDevice.AddEventHandlers();
			pageDevice.Tag = oTreeNode;
			pageDevice.ImageIndex = 3;
			pageDevice.EnableDisplayUpdate = EnableDisplayUpdate;
			pageDevice.DisplayUpdateControls();
			m_oPlugInTabCtrl.ResumeLayout();
			return pageDevice;
		}
		/// <summary>
		/// Removes the first device-settings page bound to oSingleSequenz. The !bResult loop
		/// condition stops the scan at that match, so the loop never continues over the shortened
		/// collection. The selection state is read before removal; if the removed page was current,
		/// the network manager page is selected instead.
		/// </summary>
		public bool RemoveTabPage_DeviceSettings(SingleSequenz oSingleSequenz)
		{
			if (m_oPlugInTabCtrl == null)
				return false;
			if (oSingleSequenz == null)
				return false;
			bool bResult = false;
			for (int iPage = 0; iPage < m_oPlugInTabCtrl.TabPages.Count && !bResult; iPage++)
			{
				TabPage_DeviceSettings pageDevice = m_oPlugInTabCtrl.TabPages[iPage] as TabPage_DeviceSettings;
				if (pageDevice != null)
				{
					if (pageDevice.SingleSequenz == oSingleSequenz)
					{
						bool bSelected;
						m_oPlugInTabCtrl.SuspendLayout();

						bSelected = m_oPlugInTabCtrl.SelectedTab == pageDevice;
						pageDevice.RemoveEventHandlers();
						pageDevice.Tag = null;
						m_oPlugInTabCtrl.TabPages.Remove(pageDevice);
						pageDevice.Dispose();
						pageDevice = null;

						if (bSelected)
							this.SelectTabPage_NetworkManager();

						m_oPlugInTabCtrl.ResumeLayout();
						bResult = true;
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Renames the device-settings page of oSingleSequenz. The text is set, inside a layout
		/// suspension, only when it differs. Returns true whenever a page was found, even if its
		/// name already matched.
		/// </summary>
		public bool TabPage_DeviceSettings_SetTabName(SingleSequenz oSingleSequenz, string strNodeName)
		{
			if (oSingleSequenz == null || strNodeName == null)
				return false;
			if (m_oPlugInTabCtrl == null)
				return false;
			bool bResult = false;
			for (int iPage = 0; iPage < m_oPlugInTabCtrl.TabPages.Count && !bResult; iPage++)
			{
				TabPage_DeviceSettings pageDevice = m_oPlugInTabCtrl.TabPages[iPage] as TabPage_DeviceSettings;
				if (pageDevice != null)
				{
					if (pageDevice.SingleSequenz == oSingleSequenz)
					{
						if (pageDevice.Text != strNodeName)
						{
							m_oPlugInTabCtrl.SuspendLayout();
							pageDevice.Text = strNodeName;
							m_oPlugInTabCtrl.ResumeLayout();
						}
						bResult = true;
					}
				}
			}
			return bResult;
		}
		#endregion

		#region ======================== Functions For ArchiveRecord_TabPage ========================
		/// <summary>
		/// Finds the archive-record page of a multi sequence, scanning from the last page to the
		/// first. A sequence not listed in PlugInModule.MultiSequenzArchive gives null even if a
		/// page exists for it, so the remove, reuse and rename methods built on this lookup also
		/// treat it as absent.
		/// </summary>
		public TabPage_ArchiveRecord GetTabPage_RecordArchive(MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null || oMultiSequenz == null)
				return null;

			if (!PlugInModule.MultiSequenzArchive.Contains(oMultiSequenz))
				return null;

			for (int iIndex = m_oPlugInTabCtrl.TabPages.Count - 1; iIndex >= 0; iIndex--)
			{
				TabPage_ArchiveRecord tabSeqRec = m_oPlugInTabCtrl.TabPages[iIndex] as TabPage_ArchiveRecord;
				if (tabSeqRec != null)
				{
					if (tabSeqRec.m_oMultiSequenz == oMultiSequenz)
					{
						return tabSeqRec;
					}
				}
			}
			return null;
		}

		public TabPage_ArchiveRecord AddTabPage_ArchiveRecord(string strTabName, TreeNode oTreeNode, MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null)
				return null;
			m_oPlugInTabCtrl.SuspendLayout();
			TabPage_ArchiveRecord oTabPage = new TabPage_ArchiveRecord(strTabName, oMultiSequenz);
			m_oPlugInTabCtrl.TabPages.Add(oTabPage);
			oTabPage.Parent = m_oPlugInTabCtrl;
			oTabPage.AddEventHandlers();
			oTabPage.Tag = oTreeNode;
			// Image index 7 is the play-manager bitmap, which LoadImages appends last.
			oTabPage.ImageIndex = 7;
			oTabPage.EnableDisplayUpdate = EnableDisplayUpdate;
			oTabPage.DisplayUpdateControls();
			// There is one Play_ManagerCtrl per MultiSequenz, created lazily. If the constructor
			// throws, only a trace is written and the page is returned without a player.
			if (oMultiSequenz.Play_ManagerCtrl == null)
			{
				try
				{
					Play_ManagerCtrl playManager = new Play_ManagerCtrl(PlugInModule, oMultiSequenz);
					playManager.Dock = DockStyle.Fill;
					oMultiSequenz.Play_ManagerCtrl = playManager;
				}
				catch (System.Exception ex)
				{
					System.Diagnostics.Trace.WriteLine("AddArchiveRecordControls - new Play_ManagerCtrl " + ex.Message);
				}
			}
			// The player is put on the new page. A WinForms control has only one parent, so adding
			// it here takes it off any page it was on before.
			if (oMultiSequenz.Play_ManagerCtrl != null)
			{
				if (!oTabPage.Controls.Contains(oMultiSequenz.Play_ManagerCtrl))
					oTabPage.Controls.Add(oMultiSequenz.Play_ManagerCtrl);
				oMultiSequenz.Play_ManagerCtrl.Parent = oTabPage;
			}
			m_oPlugInTabCtrl.ResumeLayout();
			return oTabPage;
		}

		/// <summary>
		/// Removes the page found by GetTabPage_RecordArchive after unhooking its events and
		/// clearing its tree-node Tag. If that page was selected, the archive manager page becomes
		/// current. Returns false when no page is found or no inner tab control exists.
		/// </summary>
		public bool RemoveTabPage_RecordArchive(MultiSequenz oMultiSequenz)
		{
			TabPage_ArchiveRecord pageSeqRec = this.GetTabPage_RecordArchive(oMultiSequenz);
			if (pageSeqRec == null || m_oPlugInTabCtrl == null)
				return false;

			m_oPlugInTabCtrl.SuspendLayout();

			bool bSelected = m_oPlugInTabCtrl.SelectedTab == pageSeqRec;
			pageSeqRec.RemoveEventHandlers();
			pageSeqRec.Tag = null;
			m_oPlugInTabCtrl.TabPages.Remove(pageSeqRec);
			pageSeqRec.Dispose();
			pageSeqRec = null;

			if (bSelected)
				this.SelectTabPage_ArchiveManager();

			m_oPlugInTabCtrl.ResumeLayout();

			return true;
		}

		/// <summary>
		/// Retargets an existing archive-record page from one multi sequence to another instead of
		/// creating a new page. The old sequence's player is reused through ReUsePlay_ManagerCtrl.
		/// If that returns false or throws, a new player is created for the new sequence, but only
		/// when the new sequence has none yet. Returns null when the old sequence has no page.
		/// </summary>
		public TabPage_ArchiveRecord ReUseTabPage_ArchiveRecord(MultiSequenz oMultiSequenz_Old, string strTabName_New, TreeNode oTreeNode_New, MultiSequenz oMultiSequenz_New)
		{
			TabPage_ArchiveRecord pageSeqRec = this.GetTabPage_RecordArchive(oMultiSequenz_Old);
			if (pageSeqRec == null || m_oPlugInTabCtrl == null)
				return null;

			pageSeqRec.ReUseTabPage(strTabName_New, oTreeNode_New, oMultiSequenz_New);

			Play_ManagerCtrl playManager = null;
			if (oMultiSequenz_Old != null)
			{
				playManager = oMultiSequenz_Old.Play_ManagerCtrl as Play_ManagerCtrl;
				if (playManager != null)
				{
					try
					{
						if (!playManager.ReUsePlay_ManagerCtrl(oMultiSequenz_New, pageSeqRec))
							playManager = null;
					}
					catch (System.Exception ex)
					{
						playManager = null;
						System.Diagnostics.Trace.WriteLine("ReUseArchiveRecordControls - ReUsePlay_ManagerCtrl " + ex.Message);
					}
				}
			}
			if (playManager == null)
			{
				if (oMultiSequenz_New.Play_ManagerCtrl == null)
				{
					try
					{
						playManager = new Play_ManagerCtrl(PlugInModule, oMultiSequenz_New);
						oMultiSequenz_New.Play_ManagerCtrl = playManager;
						pageSeqRec.Controls.Add(oMultiSequenz_New.Play_ManagerCtrl);
						oMultiSequenz_New.Play_ManagerCtrl.Parent = pageSeqRec;
						playManager.Dock = DockStyle.Fill;
					}
					catch (System.Exception ex)
					{
						System.Diagnostics.Trace.WriteLine("AddArchiveRecordControls - new Play_ManagerCtrl " + ex.Message);
					}
				}
			}
			return pageSeqRec;
		}
		
		/// <summary>
		/// Renames the archive-record page of a sequence under the same rules as the
		/// device-settings version, returning true even when the text was unchanged.
		/// </summary>
		public bool TabPage_ArchiveRecord_SetTabName(MultiSequenz oMultiSequenz, string strNodeName)
		{
			TabPage_ArchiveRecord pageSeqRec = this.GetTabPage_RecordArchive(oMultiSequenz);
			if (pageSeqRec == null || m_oPlugInTabCtrl == null || strNodeName == null)
				return false;
			if (pageSeqRec.Text != strNodeName)
			{
				m_oPlugInTabCtrl.SuspendLayout();
				pageSeqRec.Text = strNodeName;
				m_oPlugInTabCtrl.ResumeLayout();
			}
			return true;
		}

		/// <summary>
		/// Counts, in tab order, the archive-record pages that hold a sequence and returns the
		/// sequence at position iVisibleIndex. Example: for pages Main, Archive(A), Settings,
		/// Archive(null), Archive(B), index 1 skips Main, Settings and the null page and returns B.
		/// If that sequence is no longer in the archive, the result is null and the search stops.
		/// </summary>
		public MultiSequenz TabPage_ArchiveRecord_GetVisibleMultiSequenz(int iVisibleIndex)
		{
			if (m_oPlugInTabCtrl == null)
				return null;
			int iCount = m_oPlugInTabCtrl.TabPages.Count;
			int iVisible = 0;
			for (int iPage = 0; iPage < iCount; iPage++)
			{
				TabPage_ArchiveRecord tabSeqRec = m_oPlugInTabCtrl.TabPages[iPage] as TabPage_ArchiveRecord;
				if (tabSeqRec != null)
				{
					if (tabSeqRec.m_oMultiSequenz != null)
					{
						iVisible++;
						if (iVisible - 1 == iVisibleIndex)
						{
							if (!PlugInModule.MultiSequenzArchive.Contains(tabSeqRec.m_oMultiSequenz))
								return null;
							return tabSeqRec.m_oMultiSequenz;
						}
					}
				}
			}
			return null;
		}
		#endregion ===================== TabPage_ArchiveRecord_TabPage ========================

		#region ===================== Functions For Management_TabPages ========================
		/// <summary>
		/// The main, network manager, record manager and archive manager pages are created
		/// elsewhere and registered here through the Set methods. The Select methods go through the
		/// SelectedTab setter, which ignores a page that is null or not in the inner tab control.
		/// </summary>
		public TabPage TabPage_Main
		{
			get { return m_oTabPage_Main;}
		}
		public void SetTabPage_Main(TabPage oTabPage)
		{
			m_oTabPage_Main = oTabPage;
		}
		public void SelectTabPage_Main()
		{
			this.SelectedTab = m_oTabPage_Main;
		}

		private TabPage m_oTabPage_NetworkManager = null;
		public TabPage TabPage_NetworkManager
		{
			get { return m_oTabPage_NetworkManager;}
		}
		public void SetTabPage_NetworkManager(TabPage oTabPage)
		{
			m_oTabPage_NetworkManager = oTabPage;
		}
		public void SelectTabPage_NetworkManager()
		{
			this.SelectedTab = m_oTabPage_NetworkManager;
		}

		private TabPage m_oTabPage_RecordManager = null;
		public TabPage TabPage_RecordManager
		{
			get { return m_oTabPage_RecordManager;}
		}
		public void SetTabPage_RecordManager(TabPage oTabPage)
		{
			m_oTabPage_RecordManager = oTabPage;
		}
		public void SelectTabPage_RecordManager()
		{
			this.SelectedTab = m_oTabPage_RecordManager;
		}

		private TabPage m_oTabPage_ArchiveManager = null;
		public TabPage TabPage_ArchiveManager
		{
			get { return m_oTabPage_ArchiveManager;}
		}
		public void SetTabPage_ArchiveManager(TabPage oTabPage)
		{
			m_oTabPage_ArchiveManager = oTabPage;
		}
		public void SelectTabPage_ArchiveManager()
		{
			this.SelectedTab = m_oTabPage_ArchiveManager;
		}
		#endregion ===================== Functions For Management_TabPages ========================
		
		/// <summary>
		/// Setting selects the outer frame page first and then the inner page, so the page becomes
		/// visible even when another host tab was showing. Null, and pages not in the inner tab
		/// control, are ignored.
		/// </summary>
		public virtual TabPage SelectedTab
		{
			set
			{
				TabPage oPage = value;
				if(oPage == null)
					return;
				if(m_oFramePlugInTab_SBOX_M != null && m_oPlugInTabCtrl != null && oPage != null)
				{
					if(m_oPlugInTabCtrl.TabPages.Contains(oPage))
					{
						if(m_oFramePlugInTab_SBOX_M.Selected == false)
							m_oFramePlugInTab_SBOX_M.Selected = true;
						if(oPage != m_oPlugInTabCtrl.SelectedTab)
							SelectTabPage(oPage);
					}
				}
			}
			get
			{
				if(m_oPlugInTabCtrl == null)
					return null;
				return m_oPlugInTabCtrl.SelectedTab;
			}
		}

		public bool Contains(TabPage oTabPage)
		{
			if(oTabPage == null || m_oPlugInTabCtrl == null)
				return false;
			return m_oPlugInTabCtrl.TabPages.Contains(oTabPage);
		}

		/// <summary>
		/// Selects by index; any index outside 0 to Count-1 is ignored.
		/// </summary>
		public void SelectTabPage(int iPage)
		{
			if(m_oFramePlugInTab_SBOX_M != null && m_oPlugInTabCtrl != null)
			{
				if(iPage >= 0 && iPage < m_oPlugInTabCtrl.TabPages.Count)
				{
					if(m_oFramePlugInTab_SBOX_M.Selected == false)
						m_oFramePlugInTab_SBOX_M.Selected = true;
					if(m_oPlugInTabCtrl.SelectedIndex != iPage)
						m_oPlugInTabCtrl.SelectedIndex = iPage;
				}
			}
		}

		/// <summary>
		/// Uses the same two-step selection as the SelectedTab setter; each property is written
		/// only when its value differs.
		/// </summary>
		public void SelectTabPage(TabPage oTabPage)
		{
			if(m_oFramePlugInTab_SBOX_M != null && m_oPlugInTabCtrl != null)
			{
				if(oTabPage == null)
					return;
				if(m_oPlugInTabCtrl.TabPages.Contains(oTabPage))
				{
					if(m_oFramePlugInTab_SBOX_M.Selected == false)
						m_oFramePlugInTab_SBOX_M.Selected = true;
					if(m_oPlugInTabCtrl.SelectedTab != oTabPage)
						m_oPlugInTabCtrl.SelectedTab = oTabPage;
				}
			}
		}

		/// <summary>
		/// Selects the first device-settings page bound to oSingleSequenz and does nothing if there
		/// is none.
		/// </summary>
		public void SelectPage(SingleSequenz oSingleSequenz)
		{
			if (m_oPlugInTabCtrl == null)
				return;
			if (oSingleSequenz == null)
				return;
			int iPageCount = m_oPlugInTabCtrl.TabPages.Count;
			bool bSelected = false;
			for (int iPage = 0; iPage < iPageCount && !bSelected; iPage++)
			{
				TabPage oPageObj = m_oPlugInTabCtrl.TabPages[iPage];
				if (oPageObj is TabPage_DeviceSettings)
				{
					TabPage_DeviceSettings pageDevice = (TabPage_DeviceSettings)oPageObj;
					if (pageDevice.SingleSequenz == oSingleSequenz)
					{
						SelectTabPage(oPageObj);
						bSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// If the sequence has no page, the first visible archive-record page is handed to
		/// PlugInModule.ReUseArchiveRecordControls to show the new sequence, and the lookup is
		/// repeated. When there is no visible archive page, null is passed as the old sequence.
		/// </summary>
		public void SelectPage(MultiSequenz oMultiSequenz)
		{
			if (m_oPlugInTabCtrl == null)
				return;
			TabPage_ArchiveRecord tabSeqRec = this.GetTabPage_RecordArchive(oMultiSequenz);
			if (tabSeqRec == null)
			{
				MultiSequenz oVisibleMultiSequenz = this.TabPage_ArchiveRecord_GetVisibleMultiSequenz(0);
				this.PlugInModule.ReUseArchiveRecordControls(oVisibleMultiSequenz, oMultiSequenz);
				tabSeqRec = this.GetTabPage_RecordArchive(oMultiSequenz);
			}
			if(tabSeqRec != null)
				this.SelectTabPage(tabSeqRec);
		}

		/// <summary>
		/// Removes and disposes every inner page, walking from the last index down so that each
		/// removal does not shift the pages still to be visited. Pages that are already disposed
		/// are skipped and stay in the collection. Returns 0 without an inner tab control,
		/// otherwise 1.
		/// </summary>
		public int DeleteTabControls()
		{
			if(m_oPlugInTabCtrl == null)
				return 0;
			m_oPlugInTabCtrl.SuspendLayout();
			for(int k = m_oPlugInTabCtrl.TabPages.Count - 1; k >= 0; k--)
			{
				TabPage oPageToDelete = m_oPlugInTabCtrl.TabPages[k];
				if(oPageToDelete.IsDisposed == false)
				{
					oPageToDelete.Hide();
					m_oPlugInTabCtrl.TabPages.Remove(oPageToDelete);
					oPageToDelete.Dispose();
					oPageToDelete = null;
				}
			}
			m_oPlugInTabCtrl.ResumeLayout();
			return 1;
		}

		#region ✓+++++++++++++++++++++++++++++ OutputPages ✓++++++++++++++++++++++++++++++
		/// <summary>
		/// Attaches the output page to tbcOutputTab; switching to a different control first deletes
		/// the pages in the old one. Selection and visibility handlers are hooked on the control
		/// and its parent. The tab page and its OutputPage content are created only while the
		/// module has an ActiveMultiSequenz, and both objects are kept and re-added on later calls.
		/// </summary>
		public void GenerateOutputPage(ITabControl tbcOutputTab)
		{
			if(tbcOutputTab == null)
				return;
			if(m_oFrameOutputTabCtrl != null && m_oFrameOutputTabCtrl != tbcOutputTab)
				this.DeleteOutputPages();
			m_oFrameOutputTabCtrl = tbcOutputTab;
			
			if(m_oFrameOutputTabCtrl != null)
			{
				m_oFrameOutputTabCtrl.SelectionChanged += new SelectTabHandler(OnSelectOutputTabHandler);
				if( m_oFrameOutputTabCtrl.Control != null &&
					m_oFrameOutputTabCtrl.Control.Parent != null )
				m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged += new EventHandler(OnOutputHandlerVisibleChanged);
			}
			
			if(m_oPlugInModule.ActiveMultiSequenz != null && m_oFrameOutputTabCtrl != null)
			{
				if(m_oOutputTabPage == null)
				{
					m_oOutputTabPage = m_oFrameOutputTabCtrl.CreateTabPage();

					m_oOutputTabPage.Name = "Ausgabe";
					m_oOutputTabPage.AccessibleName = "Ausgabe";
					m_oOutputTabPage.Title = PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle", "Video-Ausgabe");
				}
				if(m_oOutputTabPage != null)
				{
					if(m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage) == false)
					{
						// Only when the page was not yet in the control is the content added,
						// docked, given the display flag, shown, selected and registered for help.
						m_oFrameOutputTabCtrl.TabPages.Add(m_oOutputTabPage);
						if(m_oOutputPage == null)
							m_oOutputPage = new OutputPage(m_oPlugInModule);
						if(m_oOutputTabPage.Controls.Contains(m_oOutputPage) == false)
							m_oOutputTabPage.Controls.Add(m_oOutputPage);
						m_oOutputPage.Dock = DockStyle.Fill;
						m_oOutputPage.EnableDisplayUpdate = this.EnableDisplayUpdate;
						m_oOutputPage.Show();
						m_oFrameOutputTabCtrl.SelectedTab = m_oOutputTabPage;
						PlugInModule.AddHelpSupport(m_oOutputPage);
					}
				}
			}
		}

		/// <summary>
		/// Unhooks the handlers set in GenerateOutputPage, removes help support, disposes the
		/// output content and the tab page, and clears m_oOutputTabPage. The content is disposed
		/// and cleared only when it sat on the page; otherwise m_oOutputPage is kept. The output
		/// tab control reference stays set. Returns 0 if no output control was ever given,
		/// otherwise 1.
		/// </summary>
		public int DeleteOutputPages() 
		{
			if(m_oFrameOutputTabCtrl == null)
				return 0;
			m_oFrameOutputTabCtrl.SelectionChanged -= new SelectTabHandler(OnSelectOutputTabHandler);
			if( m_oFrameOutputTabCtrl.Control != null &&
				m_oFrameOutputTabCtrl.Control.Parent != null )
			m_oFrameOutputTabCtrl.Control.Parent.VisibleChanged -= new EventHandler(OnOutputHandlerVisibleChanged);
			
			if(m_oOutputTabPage != null)
			{
				if(m_oOutputTabPage.IsDisposed == false)
				{
					// Delete Page
					if(PlugInModule != null)
					{
						PlugInModule.RemoveHelpSupport(m_oOutputPage);
					}
					else
					{
						Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
					}
					if(m_oFrameOutputTabCtrl.TabPages.Contains(m_oOutputTabPage) == true)
					{
						if(m_oOutputTabPage.Controls.Contains(m_oOutputPage) == true)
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
				}
				m_oOutputTabPage = null;
			}
			return 1;
		}
		/// <summary>
		/// Refreshes the output content only when display updates are enabled and the output tab
		/// page is visible.
		/// </summary>
		public void UpdateOutputPages()
		{
			if(m_bEnableDisplayUpdate == false)
				return;
			if(m_oFrameOutputTabCtrl != null && m_oOutputTabPage != null && m_oOutputPage != null)
			{
				if(m_oOutputTabPage.Visible == true)
					this.m_oOutputPage.DisplayUpdateControls();
			}
		}
		#endregion

		/// <summary>
		/// Replaces the frame page title; GenerateFramePlugInTab_SBOX_M must have created that page
		/// first.
		/// </summary>
		public void SetNetworkName(string strNetworkName)
		{
			m_oFramePlugInTab_SBOX_M.Title = strNetworkName;
		}

		public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}
		/// <summary>
		/// Reapplies translated texts to whichever management pages and output page exist, passing
		/// each a key and a second text. Pages not yet registered are skipped, so the call in the
		/// constructor has nothing to update.
		/// </summary>
		protected void Translate()
		{
			if(PlugInModule != null)
			{
				if(m_oTabPage_NetworkManager != null)
					m_oTabPage_NetworkManager.Text = PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
				if(m_oTabPage_RecordManager != null)
					m_oTabPage_RecordManager.Text = PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
				if(m_oTabPage_ArchiveManager != null)
					m_oTabPage_ArchiveManager.Text = PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
				if (m_oOutputTabPage != null)
					m_oOutputTabPage.Title = PlugInModule.Translate("TabCtrl_Manager.OutputpageTitle", "Video-Ausgabe");
			}
		}

		protected bool m_bEnableDisplayUpdate = true;
		/// <summary>
		/// Read-only; it changes only through SetEnableDisplayUpdate.
		/// </summary>
		public bool EnableDisplayUpdate
		{
			get
			{
				return m_bEnableDisplayUpdate;
			}
		}
		/// <summary>
		/// Sets the flag and pushes it to every inner page that implements
		/// ITabPage_BasicCtrl_V0101, to those pages' direct child controls that implement it, and
		/// to the output content. Without an inner tab control the call returns before the flag is
		/// changed.
		/// </summary>
		public void SetEnableDisplayUpdate(bool bEnable)
		{
			if(m_oPlugInTabCtrl == null)
				return;
			m_bEnableDisplayUpdate = bEnable;
			int iCount = m_oPlugInTabCtrl.TabPages.Count;
			for(int iPage = 0; iPage < iCount; iPage++)
			{
				TabPage oPageObj = m_oPlugInTabCtrl.TabPages[iPage];
				ITabPage_BasicCtrl_V0101 iBasicPage = oPageObj as ITabPage_BasicCtrl_V0101;
				if(iBasicPage != null)
					iBasicPage.EnableDisplayUpdate = bEnable;

				int iCountControl = oPageObj.Controls.Count;
				for(int iControl = 0; iControl < iCountControl; iControl++)
				{
					ITabPage_BasicCtrl_V0101 iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl_V0101;
					if(iBasicControl != null)
						iBasicControl.EnableDisplayUpdate = bEnable;
				}
			}
			if(m_oOutputPage != null)
				m_oOutputPage.EnableDisplayUpdate = bEnable;
		}

		/// <summary>
		/// Refreshes only the selected inner page: the page itself when it implements
		/// ITabPage_BasicCtrl, otherwise each direct child control that does. Then the output page
		/// is refreshed and DisplayUpdate is raised. Everything is skipped while display updates
		/// are disabled.
		/// </summary>
		public void UpdateControls()
		{
			if(m_oPlugInTabCtrl == null)
				return;
			if(m_bEnableDisplayUpdate == false)
				return;
			int iCount = m_oPlugInTabCtrl.TabPages.Count;
			TabPage oPageObj = m_oPlugInTabCtrl.SelectedTab;
			if(oPageObj != null)
			{
				ITabPage_BasicCtrl iBasicPage = oPageObj as ITabPage_BasicCtrl;
				if(iBasicPage != null)
					iBasicPage.DisplayUpdateControls();
				else
				{
					int iCountControl = oPageObj.Controls.Count;
					for(int iControl = 0; iControl < iCountControl; iControl++)
					{
						ITabPage_BasicCtrl iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl;
						if(iBasicControl != null)
							iBasicControl.DisplayUpdateControls();
					}
				}
			}
			UpdateOutputPages();

			DisplayUpdate_Raise();
		}

		public event EventHandler DisplayUpdate;
		public void DisplayUpdate_Raise()
		{
			if(this.m_bEnableDisplayUpdate == false)
				return;
			if(DisplayUpdate != null)
				DisplayUpdate(this, null);
		}

		/// <summary>
		/// Passes strFamilyPath to every preference-aware object: inner pages implementing
		/// ITabPage_BasicCtrl, or their direct children when the page itself does not, and the
		/// direct children of every page in the output tab control, including pages not created
		/// here. The module's Preferences object is only checked for null and is not passed on.
		/// </summary>
		public void LoadPreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;
			Preferences oPrefs = m_oPlugInModule.Preferences;
			if(oPrefs != null)
			{
				if(m_oPlugInTabCtrl != null)
				{
					int iCount = m_oPlugInTabCtrl.TabPages.Count;
					for(int iPage = 0; iPage < iCount; iPage++)
					{
						TabPage oPageObj = m_oPlugInTabCtrl.TabPages[iPage];
						ITabPage_BasicCtrl iBasicPage = oPageObj as ITabPage_BasicCtrl;
						if(iBasicPage != null)
							iBasicPage.LoadPreferences(strFamilyPath);
						else
						{
							int iCountControl = oPageObj.Controls.Count;
							for(int iControl = 0; iControl < iCountControl; iControl++)
							{
								ITabPage_BasicCtrl iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl;
								if(iBasicControl != null)
									iBasicControl.LoadPreferences(strFamilyPath);
							}
						}
					}
				}
				if(m_oFrameOutputTabCtrl != null)
				{
					int iCount = ((ICollection)m_oFrameOutputTabCtrl.TabPages).Count;
					for(int iPage = 0; iPage < iCount; iPage++)
					{
						ITabPage oPageObj = m_oFrameOutputTabCtrl.TabPages[iPage];
						int iCountControl = oPageObj.Controls.Count;
						for(int iControl = 0; iControl < iCountControl; iControl++)
						{
							ITabPage_BasicCtrl iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl;
							if(iBasicControl != null)
								iBasicControl.LoadPreferences(strFamilyPath);
						}
					}
				}
			}
		}
		/// <summary>
		/// Uses the same traversal as LoadPreferences, calling SavePreferences on each object.
		/// </summary>
		public void SavePreferences(string strFamilyPath)
		{
			if(m_oPlugInModule == null)
				return;
			Preferences oPrefs = m_oPlugInModule.Preferences;
			if(oPrefs != null)
			{
				if(m_oPlugInTabCtrl != null)
				{
					int iCount = m_oPlugInTabCtrl.TabPages.Count;
					for(int iPage = 0; iPage < iCount; iPage++)
					{
						TabPage oPageObj = m_oPlugInTabCtrl.TabPages[iPage];
						ITabPage_BasicCtrl iBasicPage = oPageObj as ITabPage_BasicCtrl;
						if(iBasicPage != null)
							iBasicPage.SavePreferences(strFamilyPath);
						else
						{
							int iCountControl = oPageObj.Controls.Count;
							for(int iControl = 0; iControl < iCountControl; iControl++)
							{
								ITabPage_BasicCtrl iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl;
								if(iBasicControl != null)
									iBasicControl.SavePreferences(strFamilyPath);
							}
						}
					}
				}
				if(m_oFrameOutputTabCtrl != null)
				{
					int iCount = ((ICollection)m_oFrameOutputTabCtrl.TabPages).Count;
					for(int iPage = 0; iPage < iCount; iPage++)
					{
						ITabPage oPageObj = m_oFrameOutputTabCtrl.TabPages[iPage];
						int iCountControl = oPageObj.Controls.Count;
						for(int iControl = 0; iControl < iCountControl; iControl++)
						{
							ITabPage_BasicCtrl iBasicControl = oPageObj.Controls[iControl] as ITabPage_BasicCtrl;
							if(iBasicControl != null)
								iBasicControl.SavePreferences(strFamilyPath);
						}
					}
				}
			}
		}
		#endregion
	}
}
