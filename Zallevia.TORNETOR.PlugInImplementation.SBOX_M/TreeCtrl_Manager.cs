/*
 * Mirrors a plug-in's pages in a Windows Forms tree view and keeps node selection, icons, labels
 * and the plug-in's tab pages in step. The constructor stores the plug-in module and subscribes to
 * its language changes. InitializeTreeCtrl_Manager then receives the top (frame) node and wires
 * the tree view's events. The Set methods supply the network, record-manager and archive section
 * nodes, and device-settings and archive-record child nodes are added, looked up, renamed,
 * selected and removed under them. Nodes added here carry a CTreeNodeInformationTag of kind
 * PlugInObject that wraps the caller's tag object; lookups and the AfterSelect handler that
 * switches tabs both match on that wrapped object. LoadImages sets the offset added to every image
 * index written to a node, and a single display-update flag suppresses expanding, collapsing, icon
 * refreshes and the DisplayUpdate event.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using System.Drawing;

using Zallevia.Common;
using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
  /// <summary>
  /// Holds references to the frame node and the section nodes, plus the delegate instances it
  /// attaches to the tree view; it owns no tree view itself and reaches the control only through
  /// m_oFrameTreeNode.TreeView.
  /// </summary>
  public class TreeCtrl_Manager
  {
    #region Members

    /// <summary>
    /// Top node handed to InitializeTreeCtrl_Manager; its TreeView is the control that every
    /// selection, layout and event call goes through, and it is where the tab-page search starts.
    /// </summary>
    public TreeNode m_oFrameTreeNode;
    /// <summary>
    /// Parent of the device-settings nodes; it must be a direct child of the frame node before
    /// AddTreeNode_DeviceSettings will add anything under it.
    /// </summary>
    public TreeNode m_oNetworkTreeNode;
    /// <summary>
    /// Only its label is used here, and Translate renames it.
    /// </summary>
    public TreeNode m_oRecordManagerTreeNode;
    /// <summary>
    /// Parent of the archive-record nodes; like the network node, it must be a direct child of the
    /// frame node for AddTreeNode_RecordArchive to succeed.
    /// </summary>
    public TreeNode m_oArchiveTreeNode;

    private PlugInModule_SBOX_M m_oPlugInModule;

    /// <summary>
    /// Created once in the constructor and kept in fields, so the same instances are attached in
    /// InitializeTreeCtrl_Manager and detached in DeleteTreeView.
    /// </summary>
    private TreeViewEventHandler evAfterSelect;
    private TreeViewCancelEventHandler evBeforeSelect;
    private System.EventHandler evGotFocus;
    private System.EventHandler evLostFocus;
    private MouseEventHandler evMouseDown;
    private System.Windows.Forms.NodeLabelEditEventHandler evBeforeLabelEdit;
    private System.Windows.Forms.NodeLabelEditEventHandler evAfterLabelEdit;

    /// <summary>
    /// Position of this plug-in's first icon in the shared image list; every image index written to
    /// a node is this value plus an eTreeCtrlImageIndex value. LoadImages sets it.
    /// </summary>
    private int m_iImageStartIndex = 0;
    /// <summary>
    /// Number of icons this plug-in supplies; LoadImages sets it to eTreeCtrlImageIndex.End.
    /// </summary>
    private int m_iAnzImages = 1;
    /// <summary>
    /// While false, expanding, collapsing, the icon refresh in UpdateControls and raising
    /// DisplayUpdate are all skipped.
    /// </summary>
    protected bool m_bEnableDisplayUpdate = true;

    #endregion Members

    #region Constructor/Destructor
    public TreeCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
    {
      // A null module is rejected at once because the language subscription below and most later
      // calls dereference it.
      if(oPlugInModule == null)
        throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TreeCtrl_Manager(): Contructor was called with null reference");

      m_oPlugInModule = oPlugInModule;

      //Delegierungs-Methoden für die NET-Events des TreeCtrl bestimmen
      this.evAfterSelect       = new TreeViewEventHandler(this.OnAfterSelect);
      this.evBeforeSelect      = new TreeViewCancelEventHandler(this.OnBeforeSelect);
      this.evGotFocus          = new System.EventHandler(this.OnGotFocus);
      this.evLostFocus         = new System.EventHandler(this.OnLostFocus);
      this.evMouseDown         = new MouseEventHandler(this.OnMouseDown);
      this.evBeforeLabelEdit   = new System.Windows.Forms.NodeLabelEditEventHandler(this.OnBeforeLabelEdit);
      this.evAfterLabelEdit    = new System.Windows.Forms.NodeLabelEditEventHandler(this.OnAfterLabelEdit);

      //EventHandler zum Language-Change anschließen
      m_oPlugInModule.LanguageChanged += new EventHandler(this.OnLanguageChanged);
      // At construction the section node fields are still null, so this call renames nothing; the
      // labels are only set once nodes have been supplied and a later LanguageChanged event
      // arrives.
      Translate();
    }

    /// <summary>
    /// The finalizer detaches from LanguageChanged. A new delegate with the same target and method
    /// compares equal to the one added in the constructor, so the removal matches that
    /// subscription.
    /// </summary>
    ~TreeCtrl_Manager()
    {
      if(m_oPlugInModule != null)
        m_oPlugInModule.LanguageChanged -= new EventHandler(this.OnLanguageChanged);
      m_oPlugInModule = null;
    }

    #endregion Constructor/Destructor

    #region Properties

    public PlugInModule_SBOX_M PlugInModule               //GETTER-Funktion
    {
      get {return (m_oPlugInModule);}
    }
    #endregion Properties

    #region Plugin-Activation

    /// <summary>
    /// Must be called with the tree's top node before nodes are selected, added or laid out; those
    /// methods return early while m_oFrameTreeNode is null.
    /// </summary>
    public void InitializeTreeCtrl_Manager(TreeNode oTreeNode_Top)
    {
      m_oFrameTreeNode = oTreeNode_Top;
      if(m_oFrameTreeNode != null)
      {
        // Only help-capable CTreeNode instances get this fixed Name.
        if(m_oFrameTreeNode is Zallevia.Common.HelpSupport.Help.CTreeNode)
          ((Zallevia.Common.HelpSupport.Help.CTreeNode)m_oFrameTreeNode).Name = "FrameTreeNode";
        //TreeCtrl mit den Delegierungs-Methoden verbinden
        m_oFrameTreeNode.TreeView.AfterSelect       += this.evAfterSelect;
        // Each call adds the handlers again, so a second call would make each handler run twice
        // per event.
        m_oFrameTreeNode.TreeView.BeforeSelect      += this.evBeforeSelect;
        m_oFrameTreeNode.TreeView.GotFocus          += this.evGotFocus;
        m_oFrameTreeNode.TreeView.LostFocus         += this.evLostFocus;
        m_oFrameTreeNode.TreeView.MouseDown         += this.evMouseDown;
        m_oFrameTreeNode.TreeView.BeforeLabelEdit   += this.evBeforeLabelEdit;
        m_oFrameTreeNode.TreeView.AfterLabelEdit    += this.evAfterLabelEdit;
      }
    }

    /// <summary>
    /// Only activation has an effect: it reselects the node whose tab page is currently selected,
    /// so the tree matches the visible tab. Deactivation leaves the tree untouched.
    /// </summary>
    public void SetPluginActivationState(bool bActivate)
    {
      if(bActivate == true)
      {//Plugin aktivieren (wird angezeigt)

        if(m_oFrameTreeNode != null)
        {
          if(m_oPlugInModule != null &&
             m_oPlugInModule.TabCtrl_Manager != null)
          {
            // The tab control's current page decides which node SelectNode looks for.
            TabPage oSelectTabPage = m_oPlugInModule.TabCtrl_Manager.SelectedTab;
            if(oSelectTabPage != null)
            {
              SelectNode(oSelectTabPage);
            }
          }
        }
      }
    }

    #endregion Plugin-Activation

    #region TreeCtrl-Funktionen

    /// <summary>
    /// Diese Funktion setzt die Referenz auf den TreeView-Knoten m_oNetworkTreeNode.
    /// </summary>
    /// <param name="oNetworkTreeNode"></param>
    public void SetTreeNode_NetworkManager(TreeNode oNetworkTreeNode)
    {
      // Stored without checks and without relabelling; the label is set only by Translate, which
      // runs from the constructor and on language changes.
      m_oNetworkTreeNode = oNetworkTreeNode;
    }

    /// <summary>
    /// Diese Funktion setzt die Referenz auf den TreeView-Knoten m_oRecordManagerTreeNode.
    /// </summary>
    /// <param name="oRecordManagerTreeNode"></param>
    public void SetTreeNode_RecordManager(TreeNode oRecordManagerTreeNode)
    {
      m_oRecordManagerTreeNode = oRecordManagerTreeNode;
    }

    /// <summary>
    /// Diese Funktion setzt die Referenz auf den TreeView-Knoten m_oArchiveTreeNode.
    /// </summary>
    /// <param name="oArchiveTreeNode"></param>
    public void SetTreeNode_ArchiveManager(TreeNode oArchiveTreeNode)
    {
      m_oArchiveTreeNode = oArchiveTreeNode;
    }

    /// <summary>
    /// Does nothing; the network node's label comes from Translate instead.
    /// </summary>
    public void SetNetworkName(string strNetworkName)
    {
    }

    /// <summary>
    /// Diese Funktion behindert, dass sich der TreeView-Ctrl aktualisiert.
    /// </summary>
    public void SuspendLayout()
    {
      // Forwarded to the tree view that owns the frame node; with no frame node or no tree view,
      // the call is skipped.
      if(m_oFrameTreeNode != null)
      {
        TreeView oTreeView = m_oFrameTreeNode.TreeView;
        if(oTreeView != null)
          oTreeView.SuspendLayout();
      }
    }

    /// <summary>
    /// Diese Funktion ermöglicht, dass sich der TreeView-Ctrl aktualisiert.
    /// </summary>
    public void ResumeLayout()
    {
      if(m_oFrameTreeNode != null)
      {
        TreeView oTreeView = m_oFrameTreeNode.TreeView;
        if(oTreeView != null)
          oTreeView.ResumeLayout();
      }
    }

    /// <summary>
    /// Diese Funktion selektiert den übergebenen TreeView-Node.
    /// </summary>
    /// <param name="oSelectTabPage">TabPage, deren Node angezeigt werden soll.</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool SelectNode(TabPage oSelectTabPage)
    {
      // Returns true only when a node is found whose tag wraps a TreeNodeTag holding this exact
      // tab page reference, and that node has been selected.
      bool bRet = false;
      if((m_oFrameTreeNode != null) &&
         (oSelectTabPage != null))
      {
        TreeView oTreeView = m_oFrameTreeNode.TreeView;
        if(oTreeView != null)
        {
          //alle TreeView-Nodes durchsuchen (Depth First Order !)
          bool bFound = false;
          // The walk starts at the frame node itself, so a tag on the frame node is checked too.
          TreeNode oActualNode = m_oFrameTreeNode;
          while((oActualNode != null) &&
                (bFound == false))
          {
            // Nodes without a CTreeNodeInformationTag of kind PlugInObject are not matched, but
            // their children are still visited.
            CTreeNodeInformationTag oTreeNodeInformationTag = oActualNode.Tag as CTreeNodeInformationTag;
            if((oTreeNodeInformationTag != null) &&
               (oTreeNodeInformationTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject))
            {
              TreeNodeTag oTreeNodeTag = oTreeNodeInformationTag.TreeNodeObject as TreeNodeTag;
              if(oTreeNodeTag != null)
              {
                TabPage oTabPage = oTreeNodeTag.TabPage;
                if((oTabPage != null) &&
                   (oTabPage == oSelectTabPage))
                {
                  // bFound ends the loop at the first match, so when several nodes share a tab
                  // page, only the first in visit order is selected.
                  bFound = true;
                  bRet   = true;
                  // Setting SelectedNode normally raises AfterSelect, so OnAfterSelect runs and
                  // selects the node's tab page, which here is the page that was searched for.
                  oTreeView.SelectedNode = oActualNode;
                }
              }
            }

            //Teste alle Kind-Knoten (Depth First Order !)
            if(oActualNode.Nodes.Count > 0)
            {
              // Children first: the walk descends into the first child before visiting siblings.
              oActualNode = oActualNode.Nodes[0];
            }
            else if(oActualNode.NextNode != null)
            {
              // With no children, the walk moves on to the next sibling.
              oActualNode = oActualNode.NextNode;
            }
            else
            {//es gibt keine Knoten mehr, also zurückspringen (restliche Knoten Werden mit Parent.NextNode gefunden und Depth First Order ist aufrechterhalten)
              // At the last sibling, the walk steps up to the parent's next sibling; once the
              // parent is the frame node or there is none, the search ends. Example: for frame F
              // with children A (which has child A1) and B, the visit order is F, A, A1, B; B has
              // no sibling and its parent is F, so the loop stops.
              if((oActualNode.Parent != null) &&
                 (oActualNode.Parent != m_oFrameTreeNode))
                oActualNode = oActualNode.Parent.NextNode;
              else
                oActualNode = null;
            }
          }//while((oActualNode != null) &&
        }
      }

      return (bRet);
    }

    /// <summary>
    /// Adds a direct child of the frame node with the same icon for the normal and selected states.
    /// strNodeHelpName becomes the node's Name before the node is registered with the module's help
    /// support. Returns null while no frame node is set.
    /// </summary>
    public Zallevia.Common.HelpSupport.Help.CTreeNode AddTreeNode(string strNodeName, string strNodeHelpName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag oTreeNodeTag)
    {
      if(m_oFrameTreeNode == null)
        return null;

      // Example: if LoadImages was called with start index 20 and eImageIndex has the value 3,
      // both image indexes become 23.
      Zallevia.Common.HelpSupport.Help.CTreeNode oTreeNodeRef = new Zallevia.Common.HelpSupport.Help.CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);

      // SelectNode(TabPage) and OnAfterSelect look for this wrapper; if oTreeNodeTag is null,
      // neither of them ever matches this node.
      oTreeNodeRef.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject, oTreeNodeTag);

      m_oFrameTreeNode.Nodes.Add(oTreeNodeRef);

      oTreeNodeRef.Name = strNodeHelpName;
      this.PlugInModule.AddHelpSupport(oTreeNodeRef);
      return (oTreeNodeRef);
    }

    /// <summary>
    /// adds an SensorInterfaceDevice Treenode
    /// </summary>
    /// <param name="strNodeName"></param>
    /// <param name="eImageIndex"></param>
    /// <param name="oTreeNodeTag_DeviceSettings"></param>
    public TreeNode AddTreeNode_DeviceSettings(string strNodeName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings)
    {
      // Needs both the frame node and the network node; returns null otherwise.
      if(m_oFrameTreeNode == null ||
         m_oNetworkTreeNode == null)
        return null;

      //Ist das NetworkTreeNode Knoten ein untergeordneter TreeView-Knoten ?
      if(m_oFrameTreeNode.Nodes.Contains(m_oNetworkTreeNode) == false)
        return null;

      Zallevia.Common.HelpSupport.Help.CTreeNode oTreeNodeRef = new Zallevia.Common.HelpSupport.Help.CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);

      oTreeNodeRef.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject, oTreeNodeTag_DeviceSettings);

      // Only direct children of the network node are created here, which is the level that
      // GetTreeNode_DeviceSettings and RemoveTreeNode_DeviceSettings search.
      m_oNetworkTreeNode.Nodes.Add(oTreeNodeRef);

      // All device-settings nodes share this fixed Name, so they cannot be told apart by Name;
      // lookups use the tag's SingleSequenz instead.
      oTreeNodeRef.Name = "TreeNode_DeviceSettings";
      this.PlugInModule.AddHelpSupport(oTreeNodeRef);
      return (oTreeNodeRef);
    }

    /// <summary>
    /// removes an SensorInterfaceDevice Treenode
    /// </summary>
    /// <param name="oSingleSequenz"></param>
    public bool RemoveTreeNode_DeviceSettings(SingleSequenz oSingleSequenz)
    {
      // Searches only the network node's direct children and compares SingleSequenz by reference.
      // Returns false for null input, a missing network node or no match.
      if((m_oNetworkTreeNode == null) ||
         (oSingleSequenz == null))
        return (false);

      //1. Search for SingleSequenz
      foreach(TreeNode oTreeNode in m_oNetworkTreeNode.Nodes)
      {
        if((oTreeNode != null) &&
           (oTreeNode.Tag != null) &&
           (oTreeNode.Tag is CTreeNodeInformationTag) &&
           (((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject is TreeNodeTag_DeviceSettings))
        {
          TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings = ((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject as TreeNodeTag_DeviceSettings;
          if((oTreeNodeTag_DeviceSettings != null) &&
             (oTreeNodeTag_DeviceSettings.SingleSequenz == oSingleSequenz))
          {//TreeNode gefunden
            //3.2 Remove Node and delete values
            m_oNetworkTreeNode.Nodes.Remove(oTreeNode);
            // Removing from the collection inside foreach works here only because the method
            // returns straight afterwards. Clearing the tag drops the detached node's reference to
            // the device-settings object.
            oTreeNode.Tag = null;

            return (true);
          }//TreeNode gefunden
        }
      }

      return (false);
    }

    /// <summary>
    /// Diese Funktion gibt die TreeView-Knotenreferenz das DeviceSettings-Control wieder.
    /// </summary>
    /// <param name="oSingleSequenz">SingleSequenz des Devices</param>
    /// <returns>Die TreeView-Knotenereferenz, ansonsten null.</returns>
    public TreeNode GetTreeNode_DeviceSettings(SingleSequenz oSingleSequenz)
    {
      // Same search as RemoveTreeNode_DeviceSettings, but it returns the first matching node
      // without changing the tree. The SingleSequenz overload of SelectNode and
      // TreeNode_DeviceSettings_SetNodeName both rely on it.
      if((m_oNetworkTreeNode == null) ||
         (oSingleSequenz == null))
        return (null);

      //1. Search for SingleSequenz
      foreach(TreeNode oTreeNode in m_oNetworkTreeNode.Nodes)
      {
        if((oTreeNode != null) &&
           (oTreeNode.Tag != null) &&
           (oTreeNode.Tag is CTreeNodeInformationTag) &&
           (((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject is TreeNodeTag_DeviceSettings))
        {
          TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings = ((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject as TreeNodeTag_DeviceSettings;
          if((oTreeNodeTag_DeviceSettings != null) &&
             (oTreeNodeTag_DeviceSettings.SingleSequenz == oSingleSequenz))
          {//TreeNode gefunden
            return (oTreeNode);
          }//TreeNode gefunden
        }
      }

      return (null);
    }

    /// <summary>
    /// Diese Funktion selektiert die TreeView-Knoten-Referenz des DeviceSettings-Controls.
    /// </summary>
    /// <param name="oSingleSequenz">SingleSequenz des Devices</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool SelectNode(SingleSequenz oSingleSequenz)
    {
      if(oSingleSequenz == null)
        return (false);

      // The lookup comes before the frame-node check; both must succeed for the selection to be
      // made.
      TreeNode oTreeNode = GetTreeNode_DeviceSettings(oSingleSequenz);
      if(oTreeNode == null)
        return (false);

      if(m_oFrameTreeNode == null)
        return (false);
      TreeView oTreeView = m_oFrameTreeNode.TreeView;
      if(oTreeView == null)
        return (false);

      // Selecting the node raises the tree view's AfterSelect, through which OnAfterSelect
      // switches the tab page.
      oTreeView.SelectedNode = oTreeNode;
      return (true);
    }

    /// <summary>
    /// Diese Funktion selektiert den übergebenen TreeView-Node.
    /// </summary>
    /// <param name="oMultiSequenz">MultiSequenz der Daten</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool SelectNode(MultiSequenz oMultiSequenz)
    {
      if(oMultiSequenz == null)
        return (false);

      // Looks the node up among the archive node's direct children by MultiSequenz reference.
      TreeNode oTreeNode = GetTreeNode_RecordArchive(oMultiSequenz);
      if(oTreeNode == null)
        return (false);

      if(m_oFrameTreeNode == null)
        return (false);
      TreeView oTreeView = m_oFrameTreeNode.TreeView;
      if(oTreeView == null)
        return (false);

      // For an archive-record node, OnAfterSelect then opens that MultiSequenz's page and marks it
      // as the archive's selected sequence.
      oTreeView.SelectedNode = oTreeNode;
      return (true);
    }

    /// <summary>
    /// Diese Funktion erneuert im DeviceSettings-TreeNode
    /// </summary>
    /// <param name="oSingleSequenz">SingleSequenz des Devices</param>
    /// <param name="strNodeName">neuer Name des TreeView-Knoten</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool TreeNode_DeviceSettings_SetNodeName(SingleSequenz oSingleSequenz, string strNodeName)
    {
      // A null name is rejected. An unchanged name is not reassigned, so the node's text is only
      // written when it actually differs.
      if((oSingleSequenz == null) ||
         (strNodeName == null))
        return (false);

      TreeNode oTreeNode = GetTreeNode_DeviceSettings(oSingleSequenz);
      if(oTreeNode == null)
        return (false);
      else
      {
        if(oTreeNode.Text != strNodeName)
          oTreeNode.Text = strNodeName;
        return (true);
      }
    }

    /// <summary>
    /// Diese Funktion erneuert im ArchiveRecord-TreeNode
    /// </summary>
    /// <param name="oMultiSequenz">MultiSequenz des Devices</param>
    /// <param name="strNodeName">neuer Name des TreeView-Knoten</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool TreeNode_ArchiveRecord_SetNodeName(MultiSequenz oMultiSequenz, string strNodeName)
    {
      if((oMultiSequenz == null) ||
         (strNodeName == null))
        return (false);

      TreeNode oTreeNode = GetTreeNode_RecordArchive(oMultiSequenz);
      if(oTreeNode == null)
        return (false);
      else
      {
        if(oTreeNode.Text != strNodeName)
          oTreeNode.Text = strNodeName;
        return (true);
      }
    }

    /// <summary>
    /// Diese Funktion erneuert den Namen des TreeView-Knotens.
    /// </summary>
    /// <param name="oTreeNodeRef">Referenz TreeView-Knoten</param>
    /// <param name="strNodeName">neuer Name des TreeView-Knoten</param>
    public void TreeNode_SetNodeName(TreeNode oTreeNodeRef, string strNodeName)
    {
      // Renames only a direct child of the frame, network or archive node; the frame node itself
      // and any other node keep their text.
      if(oTreeNodeRef == null)
        return;
      if(oTreeNodeRef == m_oFrameTreeNode)
        return;
      //Suche, ob es sich dabei um einen verwalteten TreeView-Knoten handelt.
      if((m_oFrameTreeNode != null) &&
         (m_oFrameTreeNode.Nodes.Contains(oTreeNodeRef) == true) &&
         (oTreeNodeRef.Text != strNodeName))
      {
        oTreeNodeRef.Text = strNodeName;
      }
      // The three checks are independent, but after the first rename the Text comparison fails for
      // the later ones, so the name is written at most once.
      if((m_oNetworkTreeNode != null) &&
         (m_oNetworkTreeNode.Nodes.Contains(oTreeNodeRef) == true) &&
         (oTreeNodeRef.Text != strNodeName))
      {
        oTreeNodeRef.Text = strNodeName;
      }
      if((m_oArchiveTreeNode != null) &&
         (m_oArchiveTreeNode.Nodes.Contains(oTreeNodeRef) == true) &&
         (oTreeNodeRef.Text != strNodeName))
      {
        oTreeNodeRef.Text = strNodeName;
      }
    }

    /// <summary>
    /// Ignored while display updates are disabled or before the network node is set.
    /// </summary>
    public void ExpandTree_Network()
    {
      if(m_oNetworkTreeNode == null)
        return;
      if(m_bEnableDisplayUpdate == false)
        return;

      m_oNetworkTreeNode.Expand();
    }

    public void CollapseTree_Network()
    {
      if(m_oNetworkTreeNode == null)
        return;
      if(m_bEnableDisplayUpdate == false)
        return;

      m_oNetworkTreeNode.Collapse();
    }

    /// <summary>
    /// adds an Record Treenode
    /// </summary>
    /// <param name="strNodeName"></param>
    /// <param name="eImageIndex"></param>
    /// <param name="oTreeNodeTag_ArchiveRecord"></param>
    public TreeNode AddTreeNode_RecordArchive(string strNodeName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord)
    {
      // Unlike the device-settings variant, this one also rejects a null name.
      if(m_oFrameTreeNode == null ||
         m_oArchiveTreeNode == null ||
         strNodeName == null)
        return null;

      //Ist das ArchiveTreeNode Knoten ein untergeordneter TreeView-Knoten ?
      if(m_oFrameTreeNode.Nodes.Contains(m_oArchiveTreeNode) == false)
        return null;

      Zallevia.Common.HelpSupport.Help.CTreeNode oTreeNodeRef = new Zallevia.Common.HelpSupport.Help.CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);

      oTreeNodeRef.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject, oTreeNodeTag_ArchiveRecord);

      // Added as a direct child of the archive node, which is the level the MultiSequenz lookups
      // search.
      m_oArchiveTreeNode.Nodes.Add(oTreeNodeRef);

      // Fixed Name shared by all archive-record nodes; they are told apart by the MultiSequenz in
      // their tag.
      oTreeNodeRef.Name = "TreeNode_RecordArchive";
      this.PlugInModule.AddHelpSupport(oTreeNodeRef);
      return (oTreeNodeRef);
    }

    /// <summary>
    /// entfernt einen RecordArchive-TreeNode
    /// </summary>
    /// <returns>true bei Erfolg, ansonsten false</returns>
    public bool RemoveTreeNode_RecordArchive(MultiSequenz oMultiSequenz)
    {
      // Matches the first direct child of the archive node whose TreeNodeTag_ArchiveRecord holds
      // this exact MultiSequenz reference, removes it and returns immediately.
      if((m_oArchiveTreeNode == null) ||
         (oMultiSequenz == null))
        return (false);

      //1. Search for MultiSequenz
      foreach(TreeNode oTreeNode in m_oArchiveTreeNode.Nodes)
      {
        if((oTreeNode != null) &&
           (oTreeNode.Tag != null) &&
           (oTreeNode.Tag is CTreeNodeInformationTag) &&
           (((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject is TreeNodeTag_ArchiveRecord))
        {
          TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord = ((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject as TreeNodeTag_ArchiveRecord;
          if((oTreeNodeTag_ArchiveRecord != null) &&
             (oTreeNodeTag_ArchiveRecord.MultiSequenz == oMultiSequenz))
          {//TreeNode gefunden
            //3.2 Remove Node and delete values
            m_oArchiveTreeNode.Nodes.Remove(oTreeNode);
            // The tag is cleared after removal, so the detached node no longer refers to the
            // record.
            oTreeNode.Tag = null;

            return (true);
          }//TreeNode gefunden
        }
      }

      return (false);
    }

    /// <summary>
    /// Diese Funktion gibt die TreeView-Knotenreferenz des ArchiveRecord-Control wieder.
    /// </summary>
    /// <param name="oMultiSequenz">MultiSequenz des Devices</param>
    /// <returns>Die TreeView-Knotenereferenz, ansonsten null.</returns>
    public TreeNode GetTreeNode_RecordArchive(MultiSequenz oMultiSequenz)
    {
      // Read-only form of the search in RemoveTreeNode_RecordArchive; SelectNode(MultiSequenz) and
      // TreeNode_ArchiveRecord_SetNodeName rely on it.
      if((m_oArchiveTreeNode == null) ||
         (oMultiSequenz == null))
        return (null);

      //1. Search for MultiSequenz
      foreach(TreeNode oTreeNode in m_oArchiveTreeNode.Nodes)
      {
        if((oTreeNode != null) &&
           (oTreeNode.Tag != null) &&
           (oTreeNode.Tag is CTreeNodeInformationTag) &&
           (((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject is TreeNodeTag_ArchiveRecord))
        {
          TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord = ((CTreeNodeInformationTag)oTreeNode.Tag).TreeNodeObject as TreeNodeTag_ArchiveRecord;
          if((oTreeNodeTag_ArchiveRecord != null) &&
             (oTreeNodeTag_ArchiveRecord.MultiSequenz == oMultiSequenz))
          {//TreeNode gefunden
            return (oTreeNode);
          }//TreeNode gefunden
        }
      }

      return (null);
    }

    public void ExpandTree_Archive()
    {
      if(m_oArchiveTreeNode == null)
        return;
      if(m_bEnableDisplayUpdate == false)
        return;

      m_oArchiveTreeNode.Expand();
    }

    public void CollapseTree_Archive()
    {
      if(m_oArchiveTreeNode == null)
        return;
      if(m_bEnableDisplayUpdate == false)
        return;

      m_oArchiveTreeNode.Collapse();
    }

    /// <summary>
    /// entfernt einen TreeView-Knoten.
    /// </summary>
    /// <param name="oTreeNodeRef">Referenz TreeView-Knoten</param>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool RemoveTreeNode(TreeNode oTreeNodeRef)
    {
      // Refuses null and the frame node itself, then removes the node if it is a direct child of
      // the frame, network or archive node, checked in that order.
      if(oTreeNodeRef == null)
        return (false);
      if(oTreeNodeRef == m_oFrameTreeNode)
        return (false);

      //Suche, ob es sich dabei um einen verwalteten TreeView-Knoten handelt.
      if((m_oFrameTreeNode != null) &&
         (m_oFrameTreeNode.Nodes.Contains(oTreeNodeRef) == true))
      {
        m_oFrameTreeNode.Nodes.Remove(oTreeNodeRef);

        oTreeNodeRef = null;
        return (true);
      }
      if((m_oNetworkTreeNode != null) &&
         (m_oNetworkTreeNode.Nodes.Contains(oTreeNodeRef) == true))
      {
        m_oNetworkTreeNode.Nodes.Remove(oTreeNodeRef);

        oTreeNodeRef = null;
        return (true);
      }
      if((m_oArchiveTreeNode != null) &&
         (m_oArchiveTreeNode.Nodes.Contains(oTreeNodeRef) == true))
      {
        m_oArchiveTreeNode.Nodes.Remove(oTreeNodeRef);

        oTreeNodeRef = null;
        return (true);
      }

      // Deeper nodes and children of the record-manager node are not found here, so they return
      // false.
      return (false);
    }

    /// <summary>
    /// Diese Funktion setzt in den TreeView-Knoten den übergebenen Treenode Tag.
    /// </summary>
    /// <returns>true bei Erfolg, ansonsten false.</returns>
    public bool SetTreeNodeInformationTag(TreeNode oTreeNode, TreeNodeTag oTreeNodeTag)
    {
      // Three cases: with no tag yet, a new PlugInObject wrapper is created; an existing
      // PlugInObject wrapper has its wrapped object replaced in place; any other tag is left alone
      // and false is returned.
      if(oTreeNode == null)
        return (false);
      else if(oTreeNode.Tag == null)
      {
        oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject, oTreeNodeTag);
        return (true);
      }
      else
      {
        if(oTreeNode.Tag is CTreeNodeInformationTag)
        {
          CTreeNodeInformationTag oTreeNodeInformationTag = (CTreeNodeInformationTag)(oTreeNode.Tag);
          if(oTreeNodeInformationTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject)
          {
            oTreeNodeInformationTag.TreeNodeObject = oTreeNodeTag;
            return (true);
          }
        }
      }
      return (false);
    }

    /// <summary>
    /// Builds this plug-in's icon array from embedded bitmap resources and records where those
    /// icons will start in the shared image list.
    /// </summary>
    public bool LoadImages(ref Image[] oaImages, int iImageStartIndex)
    {
      m_iImageStartIndex = iImageStartIndex;
      // The array is sized by the enum's End member and indexed directly by eTreeCtrlImageIndex
      // values.
      m_iAnzImages = (int)eTreeCtrlImageIndex.End;
      // The caller's array is replaced through the ref parameter, so whatever it held before is
      // discarded.
      oaImages = new Image[m_iAnzImages];
      try
      {
        // Resource names must match the embedded resources exactly; for an unknown name,
        // GetManifestResourceStream returns null, Image.FromStream throws, and control lands in
        // the catch.
        oaImages[(int)eTreeCtrlImageIndex.MainRoot] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_TORNETORMotion.bmp"));

        oaImages[(int)eTreeCtrlImageIndex.Network_Online] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp"));
        oaImages[(int)eTreeCtrlImageIndex.Network_Offline] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp"));
        oaImages[(int)eTreeCtrlImageIndex.DeviceSettings_Online] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp"));
        oaImages[(int)eTreeCtrlImageIndex.DeviceSettings_Offline] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp"));

        oaImages[(int)eTreeCtrlImageIndex.Record_Manager] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp"));
        oaImages[(int)eTreeCtrlImageIndex.Record_Archive] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp"));

        oaImages[(int)eTreeCtrlImageIndex.RecordedArchive_Player] = System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp"));
      }
      catch(Exception ex)
      {
        // After a failure, the start index and the slots filled so far stay as set, and false
        // reports that not every icon was loaded.
        System.Diagnostics.Trace.WriteLine(ex.ToString());
        return false;
      }
      return true;
    }

    #endregion TreeCtrl-Funktionen

    #region TreeView-Delegates

    /// <summary>
    /// Der TreeView formt nach der Selektion das NET-Event AfterSelect.
    /// </summary>
    private void OnAfterSelect(object sender, TreeViewEventArgs e)
    {
      // Switches the plug-in's tab control to match the selected node, choosing the branch by the
      // node's tag: no tag, the frame node, an archive record, or a wrapped TreeNodeTag.
      TreeView oTreeView = sender as TreeView;
      if(oTreeView == null)
        return;

      //Anwendungsframework bereits vorhanden ?
      if(m_oPlugInModule == null)
        return;
      if(m_oPlugInModule.TabCtrl_Manager == null)
        return;
      TreeNode oSelectedNode = oTreeView.SelectedNode;
      // Hidden nodes are ignored.
      if((oSelectedNode != null) &&
         (oSelectedNode.IsVisible == true))
      {
        //überprüfen, welcher TreeNode selektiert worden ist
        if(oSelectedNode.Tag == null)
        {
          // For an untagged node, the first tab page whose Tag has the same runtime type as the
          // tree node itself is selected.
          bool bFound = false;
          int iNumberOfTabPage = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages.Count;
          for(int i = 0; i < iNumberOfTabPage && bFound == false; i++)
          {
            TabPage oTabPage = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages[i];
            if(oTabPage.Tag.GetType() == oSelectedNode.GetType())
            {
              m_oPlugInModule.TabCtrl_Manager.SelectedTab = oTabPage;
              bFound = true;
            }
          }
        }
        else if(oSelectedNode == this.m_oFrameTreeNode)
        {
          // The main tab page is selected for the frame node only when running under the TORNETOR
          // framework with major version 1 and minor version 0 or 1. Example: 1.1 selects it, 1.2
          // and 2.0 do not.
          if(PlugInModule.IsFrameworkTORNETOR && PlugInModule.FrameworkVersion.FileMajorPart == 1 && PlugInModule.FrameworkVersion.FileMinorPart <= 1)
            m_oPlugInModule.TabCtrl_Manager.SelectTabPage_Main();
        }
        else
        {
          // Any node other than the frame node must carry a PlugInObject wrapper; other tag kinds
          // do nothing.
          CTreeNodeInformationTag oTreeNodeInformationTag = oSelectedNode.Tag as CTreeNodeInformationTag;
          if((oTreeNodeInformationTag != null) &&
             (oTreeNodeInformationTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.PlugInObject))
          {
            // Archive records are checked before the generic TreeNodeTag branch; they select their
            // page by MultiSequenz rather than by a stored TabPage.
            if(oTreeNodeInformationTag.TreeNodeObject is TreeNodeTag_ArchiveRecord)
            {
              TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord = oTreeNodeInformationTag.TreeNodeObject as TreeNodeTag_ArchiveRecord;
              if(oTreeNodeTag_ArchiveRecord.MultiSequenz != null)
              {
                // The page is selected before the archive's selected sequence is set.
                m_oPlugInModule.TabCtrl_Manager.SelectPage(oTreeNodeTag_ArchiveRecord.MultiSequenz);
                m_oPlugInModule.MultiSequenzArchive.SelectedMultiSequenz = oTreeNodeTag_ArchiveRecord.MultiSequenz;
              }
            }
            else
            {
              TreeNodeTag oTreeNodeTag = oTreeNodeInformationTag.TreeNodeObject as TreeNodeTag;
              if(oTreeNodeTag != null)
              {
                // A tab page is selected only while the tab control still contains it, so a node
                // whose page has been removed selects nothing.
                TabPage oTabPage = oTreeNodeTag.TabPage;
                if(oTabPage != null)
                  if(m_oPlugInModule.TabCtrl_Manager.Contains(oTabPage))
                    m_oPlugInModule.TabCtrl_Manager.SelectedTab = oTabPage;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Attached to the tree view but empty, so selection is never cancelled here.
    /// </summary>
    private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
    }

    private void OnGotFocus(object sender, System.EventArgs e)
    {
    }

    private void OnLostFocus(object sender, System.EventArgs e)
    {
    }

    private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
    }

    private void MenuPopup_Rename(object sender, System.EventArgs e)
    {
    }

    private void MenuPopup_Delete(object sender, System.EventArgs e)
    {
    }
    private void OnBeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
    {
    }

    private void OnAfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
    {
    }
    #endregion TreeView-Delegates

    /// <summary>
    /// Deletes the TreeViews and removes the EventHandler
    /// </summary>
    public int DeleteTreeView()
    {
      // Detaches the selection and focus handlers, then empties the frame node by repeatedly
      // removing its last child. Any exception is traced and swallowed, and the method always
      // returns 1.
      try
      {
        //EventHandler wieder entfernen
        m_oFrameTreeNode.TreeView.AfterSelect -= this.evAfterSelect;
        m_oFrameTreeNode.TreeView.BeforeSelect -= this.evBeforeSelect;
        m_oFrameTreeNode.TreeView.GotFocus -= this.evGotFocus;
        m_oFrameTreeNode.TreeView.LostFocus -= this.evLostFocus;

        //Remove TreeNodes from Network TreeView
        while(m_oFrameTreeNode.LastNode != null)
          m_oFrameTreeNode.LastNode.Remove();
      }
      catch(Exception ex)
      {
        // A null frame node ends up here as well, because the first statement dereferences it.
        Trace.WriteLine("DeleteTreeView() : " + ex.Message);
      }

      return (1);
    }

    #region Language-Handling

    /// <summary>
    /// Handler for the module's LanguageChanged event; it reapplies the translated section labels.
    /// </summary>
    public virtual void OnLanguageChanged(object sender, EventArgs e)
    {
      Translate();
    }

    /// <summary>
    /// Translates the strings of this TreeView
    /// </summary>
    protected void Translate()
    {
      // Each section label is looked up by key, with a German text passed alongside the key;
      // section nodes not yet set are skipped.
      if(PlugInModule != null)
      {
        if(m_oNetworkTreeNode != null)
          m_oNetworkTreeNode.Text = PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
        if(m_oRecordManagerTreeNode != null)
          m_oRecordManagerTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
        if(m_oArchiveTreeNode != null)
          m_oArchiveTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
      }
    }

    #endregion Language-Handling

    #region Display-Handling

    /// <summary>
    /// Diese öffentliche Property fragt den Status der Display-Updates (bei Rohdaten, Abbildern) ab.
    /// </summary>
    public bool EnableDisplayUpdate
    {
      get {return (m_bEnableDisplayUpdate);}
    }

    /// <summary>
    /// Diese öffentliche Funktion (de)aktiviert das Anzeigen, bei Rohdaten, bei Abbildern, ....
    /// Somit wird der Anwendertreiber nicht mehr bei der Neuberechnung der Daten behindert.
    /// </summary>
    /// <param name="bEnable"></param>
    public void SetEnableDisplayUpdate(bool bEnable)
    {
      // Only stores the flag and redraws nothing; after re-enabling, the new state becomes visible
      // at the next UpdateControls, expand or collapse call.
      this.m_bEnableDisplayUpdate = bEnable;
    }

    /// <summary>
    /// Diese öffentliche Funktion erneuert den gemeinsamen Darstellungsbereich für Rohdaten, Abbild, ....
    /// </summary>
    public void UpdateControls()
    {
      // While updates are disabled, neither the network icon nor the DisplayUpdate event changes.
      if(m_bEnableDisplayUpdate == false)
        return;

      if(m_oNetworkTreeNode != null &&
         m_oPlugInModule != null)
      {
        // Empty shows the same online icon as Online. States not listed leave the icon as it is.
        switch(m_oPlugInModule.NetworkState)
        {
          case eDeviceManager_NetworkState.Empty:
          case eDeviceManager_NetworkState.Online:
            //Aktualisierung wird nur beim Wechsel von Offline nach Online benötigt
            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.Network_Online;
            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.Network_Online;
            break;
          case eDeviceManager_NetworkState.Offline:
            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.Network_Offline;
            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.Network_Offline;
            break;
          default:
            break;
        }
      }

      //Ankündigung der Anzeige-Aktualisierung
      DisplayUpdate_Raise();
    }

    /// <summary>
    /// Raised with null event args by DisplayUpdate_Raise, so handlers must not read e.
    /// </summary>
    public event EventHandler DisplayUpdate;

    /// <summary>
    /// Diese öffentliche Funktion kündigt an, daß sich die Anzeige im TreeCtrl-Manager aktualisiert.
    /// </summary>
    public void DisplayUpdate_Raise()
    {
      // Guarded by the same flag, so direct callers are also suppressed while updates are
      // disabled.
      if(m_bEnableDisplayUpdate == false)
        return;

      if(DisplayUpdate != null)
        DisplayUpdate(this, null);
    }
    #endregion Display-Handling

    #region Preferences

    /// <summary>
    /// Does nothing; no preferences are read or written for the tree.
    /// </summary>
    public void LoadPreferences(string strFamilyPath)
    {
    }

    public void SavePreferences(string strFamilyPath)
    {
    }
    #endregion Preferences
  }
}
