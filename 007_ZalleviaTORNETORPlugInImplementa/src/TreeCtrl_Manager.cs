/*
 * Keeps the plug-in's branch of a Windows Forms tree view in step with its tab control. The
 * manager gets a frame node, then the network, record manager and archive section nodes, and adds
 * child nodes tagged with a CTreeNodeInformationTag that wraps a TreeNodeTag, a device-settings
 * tag or an archive-record tag. Lookups, renames, removals and selections scan the direct children
 * of a section for a tag holding a given SingleSequenz or MultiSequenz. Selecting a node raises
 * AfterSelect, and OnAfterSelect turns that into a tab page or archive selection. A display-update
 * flag suppresses expand, collapse, icon refresh and the DisplayUpdate event.
 */
using System.Diagnostics;

using Zallevia.Common.HelpSupport;
using Zallevia.Common.HelpSupport.Help;

using Zallevia.TORNETOR.Interfaces.GUI;

using System;
using FcTree = System.Windows.Forms.TreeView;
using System.Drawing;
using System.Windows.Forms;

using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.Interfaces.GUI.GuiControlData.TreeView;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0100_0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    #region TreeCtrl_Manager

    /// <summary>
    /// The module passed to the constructor is required and is used for tab control access, help
    /// support, translation and image resources; the four public node fields hold the roots that
    /// every other member works under.
    /// </summary>
    public class TreeCtrl_Manager
    {
        #region Members

        /// <summary>
        /// Root of the plug-in's branch. Generic nodes from AddTreeNode go directly under it, and
        /// the network and archive nodes must be its direct children before device or archive nodes
        /// can be added.
        /// </summary>
        public TreeNode m_oFrameTreeNode;
        /// <summary>
        /// Parent of the device-settings nodes, set through SetTreeNode_NetworkManager;
        /// UpdateControls switches its icon according to the module's network state.
        /// </summary>
        public TreeNode m_oNetworkTreeNode;
        /// <summary>
        /// In this class it is only retitled by Translate.
        /// </summary>
        public TreeNode m_oRecordManagerTreeNode;
        /// <summary>
        /// Parent of the archive record nodes, set through SetTreeNode_ArchiveManager and searched
        /// by the archive lookup, remove and select methods.
        /// </summary>
        public TreeNode m_oArchiveTreeNode;

        private PlugInModule_SBOX_M m_oPlugInModule;

        /// <summary>
        /// The handler delegates are built once in the constructor and kept in fields, so
        /// DeleteTreeView removes the same instances that InitializeTreeCtrl_Manager added.
        /// </summary>
        private TreeViewEventHandler evAfterSelect;
        private TreeViewCancelEventHandler evBeforeSelect;
        private EventHandler evGotFocus;
        private EventHandler evLostFocus;
        private MouseEventHandler evMouseDown;
        private NodeLabelEditEventHandler evBeforeLabelEdit;
        private NodeLabelEditEventHandler evAfterLabelEdit;

        /// <summary>
        /// Offset of this plug-in's first image in the tree view's image list. Each node's image
        /// index is this offset plus the integer value of an eTreeCtrlImageIndex member, e.g. an
        /// offset of 12 and a member value of 2 give index 14. It stays 0 until LoadImages stores
        /// the caller's offset.
        /// </summary>
        private int m_iImageStartIndex = 0;
        /// <summary>
        /// Number of images the plug-in supplies; 1 until LoadImages sets it to 8 and sizes the
        /// image array from it.
        /// </summary>
        private int m_iAnzImages = 1;

        /// <summary>
        /// When false, expand and collapse requests, icon refresh in UpdateControls and raising
        /// DisplayUpdate are all skipped rather than deferred; SetEnableDisplayUpdate switches it.
        /// </summary>
        protected bool m_bEnableDisplayUpdate = true;

        #endregion

        #region Construction / Destruction

        public TreeCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
        {
            // Every later member relies on the module, so a missing one is rejected here instead
            // of failing at the first event.
            if (oPlugInModule == null) throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TreeCtrl_Manager(): Contructor was called with null reference");

            m_oPlugInModule = oPlugInModule;

            evAfterSelect = new TreeViewEventHandler(OnAfterSelect);
            evBeforeSelect = new TreeViewCancelEventHandler(OnBeforeSelect);
            evGotFocus = new EventHandler(OnGotFocus);
            evLostFocus = new EventHandler(OnLostFocus);
            evMouseDown = new MouseEventHandler(OnMouseDown);
            evBeforeLabelEdit = new NodeLabelEditEventHandler(OnBeforeLabelEdit);
            evAfterLabelEdit = new NodeLabelEditEventHandler(OnAfterLabelEdit);

            // OnLanguageChanged re-runs Translate, so section titles follow later language
            // switches.
            m_oPlugInModule.LanguageChanged += OnLanguageChanged;

            // Translate skips every section node not yet assigned, so only nodes set before a call
            // are retitled by it.
            Translate();
        }

        ~TreeCtrl_Manager()
        {
            // Removes the language subscription made in the constructor and drops the module
            // reference, after which PlugInModule returns null.
            if (m_oPlugInModule != null) m_oPlugInModule.LanguageChanged -= OnLanguageChanged;

            m_oPlugInModule = null;
        }

        #endregion

        #region Access methods

        public PlugInModule_SBOX_M PlugInModule { get { return m_oPlugInModule; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Attaches the manager to the plug-in's top tree node.
        /// </summary>
        /// <param name="oTreeNode_Top"></param>
        public void InitializeTreeCtrl_Manager(TreeNode oTreeNode_Top)
        {
            // TreeNode
            m_oFrameTreeNode = oTreeNode_Top;
            // With a null node the field is cleared and no handlers are hooked, which leaves the
            // add and select methods returning null or false.
            if (m_oFrameTreeNode != null)
            {
                if (m_oFrameTreeNode is CTreeNode) ((CTreeNode)m_oFrameTreeNode).Name = "FrameTreeNode";

                // Create callback functions
                m_oFrameTreeNode.TreeView.AfterSelect += evAfterSelect;
                // The node's TreeView is read for each subscription, so the frame node must
                // already sit in a tree view when this runs.
                m_oFrameTreeNode.TreeView.BeforeSelect += evBeforeSelect;
                m_oFrameTreeNode.TreeView.GotFocus += evGotFocus;
                m_oFrameTreeNode.TreeView.LostFocus += evLostFocus;
                m_oFrameTreeNode.TreeView.MouseDown += evMouseDown;
                m_oFrameTreeNode.TreeView.BeforeLabelEdit += evBeforeLabelEdit;
                m_oFrameTreeNode.TreeView.AfterLabelEdit += evAfterLabelEdit;
            }
        }

        /// <param name="bActivate"></param>
        public void SetPluginActivationState(bool bActivate)
        {
            TabPage oTabPage;
                        
            // Only activation does anything: the node belonging to the tab page currently shown is
            // selected so the tree matches the tab control. Deactivation leaves the tree
            // unchanged.
            if (bActivate == true)
            {
                if (m_oFrameTreeNode != null && m_oPlugInModule != null && m_oPlugInModule.TabCtrl_Manager != null)
                {
                    oTabPage = m_oPlugInModule.TabCtrl_Manager.SelectedTab;
                    if (oTabPage != null)
                    {
                        SelectNode(oTabPage);
                    }
                }
            }
        }

        /// <param name="oNetworkTreeNode"></param>
        public void SetTreeNode_NetworkManager(TreeNode oNetworkTreeNode)
        {
            // The section setters only store the node; they don't add it to the tree, translate it
            // or hook events. AddTreeNode_DeviceSettings later checks that the stored network node
            // is a direct child of the frame node.
            m_oNetworkTreeNode = oNetworkTreeNode;
        }

        /// <param name="oRecordManagerTreeNode"></param>
        public void SetTreeNode_RecordManager(TreeNode oRecordManagerTreeNode)
        {
            m_oRecordManagerTreeNode = oRecordManagerTreeNode;
        }

        /// <param name="oArchiveTreeNode"></param>
        public void SetTreeNode_ArchiveManager(TreeNode oArchiveTreeNode)
        {
            m_oArchiveTreeNode = oArchiveTreeNode;
        }

        /// <param name="strNetworkName"></param>
        public void SetNetworkName(string strNetworkName)
        {
        }

        /// <summary>
        /// Forwards to the tree view hosting the frame node, as a pair with ResumeLayout; both do
        /// nothing while no frame node or tree view is present.
        /// </summary>
        public void SuspendLayout()
        {
            TreeView oTreeView;

            if (m_oFrameTreeNode != null)
            {
                oTreeView = m_oFrameTreeNode.TreeView;
                if (oTreeView != null)
                {
                    oTreeView.SuspendLayout();
                }
            }
        }

        public void ResumeLayout()
        {
            TreeView oTreeView;

            if (m_oFrameTreeNode != null)
            {
                oTreeView = m_oFrameTreeNode.TreeView;
                if (oTreeView != null)
                {
                    oTreeView.ResumeLayout();
                }
            }
        }

        /// <param name="oSelectTabPage"></param>
        /// <returns></returns>
        public bool SelectNode(TabPage oSelectTabPage)
        {
            bool bReturn = false;
            TreeView oTreeView;
            bool bLoopTerminateConstraint;
            TreeNode oTreeNode;
            CTreeNodeInformationTag oTag;
            TreeNodeTag oTreeNodeTag;
            TabPage oTabPage;

            // Returns true only if a node was found for the page and selected; a null page,
            // missing frame node or missing tree view returns false without a search.
            if (m_oFrameTreeNode != null && oSelectTabPage != null)
            {
                oTreeView = m_oFrameTreeNode.TreeView;
                if (oTreeView != null)
                {
                    bLoopTerminateConstraint = false;
                    oTreeNode = m_oFrameTreeNode;

                    // Walks the tree in preorder from the frame node, going first to a node's
                    // first child, else to its next sibling, else up one level, and stops at the
                    // first node whose tab page is the requested one.
                    do
                    {
                        if (oTreeNode != null)
                        {
                            oTag = oTreeNode.Tag as CTreeNodeInformationTag;
                            if (oTag != null)
                            {
                                // Only nodes whose tag is marked SBOX_M and carries a TreeNodeTag
                                // can match; other nodes are passed over, but the walk still
                                // continues into their children.
                                if (oTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M)
                                {
                                    oTreeNodeTag = oTag.TreeNodeObject as TreeNodeTag;
                                    if (oTreeNodeTag != null)
                                    {
                                        oTabPage = oTreeNodeTag.TabPage;
                                        if (oTabPage == oSelectTabPage)
                                        {
                                            bLoopTerminateConstraint = true;
                                            bReturn = true;
                                            // Setting SelectedNode raises BeforeSelect and
                                            // AfterSelect, so OnAfterSelect runs and selects this
                                            // node's tab page in the tab manager.
                                            oTreeView.SelectedNode = oTreeNode;
                                        }
                                    }
                                }
                            }

                            // Step to next TreeNode
                            if (oTreeNode.Nodes.Count > 0) oTreeNode = oTreeNode.Nodes[0];
                            else if (oTreeNode.NextNode != null) oTreeNode = oTreeNode.NextNode;
                            else
                            {
                                // Example: frame F with children A and B, where A has one child
                                // A1. The visit order is F, A, A1; A1 has no child or sibling and
                                // its parent A is not F, so the walk goes to A's next sibling B. B
                                // has neither child nor sibling and its parent is F, so the walk
                                // ends.
                                if (oTreeNode.Parent != null && oTreeNode.Parent != m_oFrameTreeNode) oTreeNode = oTreeNode.Parent.NextNode;
                                else oTreeNode = null;
                            }
                        }
                    } while (!bLoopTerminateConstraint && oTreeNode != null);
                }
            }

            return bReturn;
        }

        /// <param name="strNodeName"></param>
        /// <param name="strNodeHelpName"></param>
        /// <param name="eImageIndex"></param>
        /// <param name="oTreeNodeTag"></param>
        public CTreeNode AddTreeNode(string strNodeName, string strNodeHelpName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag oTreeNodeTag)
        {
            // Before InitializeTreeCtrl_Manager has set a frame node, nothing is created and null
            // is returned.
            if (m_oFrameTreeNode == null) return null;

            // Create Node
            CTreeNode oNode = new CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // Wrapping the tag marks the node as SBOX_M, which is what SelectNode and
            // OnAfterSelect test before reading the inner TreeNodeTag.
            oNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M, oTreeNodeTag);

            // Add Node to TreeView
            m_oFrameTreeNode.Nodes.Add(oNode);

            // set name for help support
            oNode.Name = strNodeHelpName;
            // add to help support
            PlugInModule.AddHelpSupport(oNode);

            // The node is returned after it has been added to the frame node and registered with
            // the module's help support under the help name given.
            return oNode;
        }

        /// <param name="strNodeName"></param>
        /// <param name="eImageIndex"></param>
        /// <param name="oTreeNodeTag_DeviceSettings"></param>
        /// <returns></returns>
        public TreeNode AddTreeNode_DeviceSettings(string strNodeName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings)
        {
            CTreeNode oNode;

            // Device nodes hang under the network node, which must be set and be a direct child of
            // the frame node; otherwise null is returned and nothing is added.
            if (m_oFrameTreeNode == null || m_oNetworkTreeNode == null) return null;
            if (!m_oFrameTreeNode.Nodes.Contains(m_oNetworkTreeNode)) return null;

            oNode = new CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // Every device-settings node gets the same fixed name, so help support sees them all
            // as one kind of node.
            oNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M, oTreeNodeTag_DeviceSettings);
            m_oNetworkTreeNode.Nodes.Add(oNode);
            // set name for help support
            oNode.Name = "TreeNode_DeviceSettings";

            // add to help support
            PlugInModule.AddHelpSupport(oNode);

            return oNode;
        }

        /// <param name="oSingleSequenz"></param>
        /// <returns></returns>
        public bool RemoveTreeNode_DeviceSettings(SingleSequenz oSingleSequenz)
        {
            TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings;

            // Returns false for a missing network node, a null sequence or a sequence with no
            // matching node.
            if (m_oNetworkTreeNode == null || oSingleSequenz == null) return false;


            // Only direct children of the network node are searched, and only the first one whose
            // device-settings tag holds this sequence (compared with ==) is removed.
            foreach (TreeNode oTreeNodeLoop in m_oNetworkTreeNode.Nodes)
            {
                if (oTreeNodeLoop != null && oTreeNodeLoop.Tag != null && oTreeNodeLoop.Tag is CTreeNodeInformationTag)
                {
                    if (((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject is TreeNodeTag_DeviceSettings)
                    {
                        oTreeNodeTag_DeviceSettings = ((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject as TreeNodeTag_DeviceSettings;

                        if (oTreeNodeTag_DeviceSettings != null)
                        {
                            if (oTreeNodeTag_DeviceSettings.SingleSequenz == oSingleSequenz)
                            {
                                if (PlugInModule != null)
                                {
                                    // Help support is removed while the node is still in the tree,
                                    // before the node itself is taken out; without a module the
                                    // step is only traced and removal goes on.
                                    PlugInModule.RemoveHelpSupport(oTreeNodeLoop);
                                }
                                else Trace.WriteLine("RemoveHelpSupport() failed in " + ToString());

                                m_oNetworkTreeNode.Nodes.Remove(oTreeNodeLoop);
                                // Clearing the tag stops the detached node from holding the
                                // device-settings tag and its sequence.
                                oTreeNodeLoop.Tag = null;
                                // Returning straight after Remove means the foreach never moves on
                                // over the collection it has just changed.
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <param name="oSingleSequenz"></param>
        /// <returns></returns>
        public TreeNode GetTreeNode_DeviceSettings(SingleSequenz oSingleSequenz)
        {
            TreeNodeTag_DeviceSettings oTreeNodeTag_DeviceSettings;

            // Same search as RemoveTreeNode_DeviceSettings without changing anything: the first
            // direct child of the network node whose device-settings tag holds this sequence is
            // returned, else null.
            if (m_oNetworkTreeNode == null || oSingleSequenz == null) return null;

            foreach (TreeNode oTreeNodeLoop in m_oNetworkTreeNode.Nodes)
            {
                if (oTreeNodeLoop != null && oTreeNodeLoop.Tag != null && oTreeNodeLoop.Tag is CTreeNodeInformationTag)
                {
                    if (((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject is TreeNodeTag_DeviceSettings)
                    {
                        oTreeNodeTag_DeviceSettings = ((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject as TreeNodeTag_DeviceSettings;

                        if (oTreeNodeTag_DeviceSettings != null)
                        {
                            if (oTreeNodeTag_DeviceSettings.SingleSequenz == oSingleSequenz) return oTreeNodeLoop;
                        }
                    }
                }
            }
            return null;
        }

        /// <param name="oSingleSequenz"></param>
        /// <returns></returns>
        public bool SelectNode(SingleSequenz oSingleSequenz)
        {
            TreeNode oTreeNode_DeviceSettings;
            TreeView oTreeView;

            if (oSingleSequenz == null) return false;

            // The lookup comes first, so a sequence without a node returns false before the tree
            // view is touched; a successful selection then runs OnAfterSelect for that node.
            oTreeNode_DeviceSettings = GetTreeNode_DeviceSettings(oSingleSequenz);
            if (oTreeNode_DeviceSettings == null) return false;

            if (m_oFrameTreeNode == null) return false;

            oTreeView = m_oFrameTreeNode.TreeView;
            if (oTreeView == null) return false;

            oTreeView.SelectedNode = oTreeNode_DeviceSettings;

            return true;
        }

        /// <param name="oMultiSequenz"></param>
        /// <returns></returns>
        public bool SelectNode(MultiSequenz oMultiSequenz)
        {
            TreeNode oTreeNode_RecordArchive;
            TreeView oTreeView;

            if (oMultiSequenz == null) return false;

            // Archive counterpart of the overload above: the record node for the sequence is
            // looked up, and selecting it makes OnAfterSelect select that sequence in the tab
            // manager and the archive.
            oTreeNode_RecordArchive = GetTreeNode_RecordArchive(oMultiSequenz);
            if (oTreeNode_RecordArchive == null) return false;

            if (m_oFrameTreeNode == null) return false;

            oTreeView = m_oFrameTreeNode.TreeView;
            if (oTreeView == null) return false;

            oTreeView.SelectedNode = oTreeNode_RecordArchive;

            return true;
        }

        /// <param name="oSingleSequenz"></param>
        /// <param name="strNodeName"></param>
        public bool TreeNode_DeviceSettings_SetNodeName(SingleSequenz oSingleSequenz, string strNodeName)
        {
            TreeNode oTreeNode_DeviceSettings;

            // Returns false for null input or when the sequence has no device-settings node, and
            // true when the node exists, whether or not its text had to change.
            if (oSingleSequenz == null || strNodeName == null) return false;

            oTreeNode_DeviceSettings = GetTreeNode_DeviceSettings(oSingleSequenz);
            if (oTreeNode_DeviceSettings == null) return false;

            if (oTreeNode_DeviceSettings.Text != strNodeName) oTreeNode_DeviceSettings.Text = strNodeName;

            return true;
        }

        /// <param name="oMultiSequenz"></param>
        /// <param name="strNodeName"></param>
        public bool TreeNode_ArchiveRecord_SetNodeName(MultiSequenz oMultiSequenz, string strNodeName)
        {
            TreeNode oTreeNode_RecordArchive;

            // Same rules as TreeNode_DeviceSettings_SetNodeName, applied to the archive record
            // node found for the MultiSequenz.
            if (oMultiSequenz == null || strNodeName == null) return false;

            oTreeNode_RecordArchive = GetTreeNode_RecordArchive(oMultiSequenz);
            if (oTreeNode_RecordArchive == null) return false;

            if (oTreeNode_RecordArchive.Text != strNodeName) oTreeNode_RecordArchive.Text = strNodeName;

            return true;
        }

        /// <param name="oTreeNodeRef"></param>
        /// <param name="strNodeName"></param>
        public void TreeNode_SetNodeName(TreeNode oTreeNodeRef, string strNodeName)
        {
            if (oTreeNodeRef == null) return;

            // The frame node itself is never renamed through this method.
            if (oTreeNodeRef == m_oFrameTreeNode) return;

            // The node is renamed only if it is a direct child of the frame, network or archive
            // node; deeper descendants and children of the record manager node are left as they
            // are, and nothing signals that case to the caller.
            if (m_oFrameTreeNode != null)
            {
                if (m_oFrameTreeNode.Nodes.Contains(oTreeNodeRef))
                {
                    if (oTreeNodeRef.Text != strNodeName) oTreeNodeRef.Text = strNodeName;
                }
            }

            if (m_oNetworkTreeNode != null)
            {
                if (m_oNetworkTreeNode.Nodes.Contains(oTreeNodeRef))
                {
                    if (oTreeNodeRef.Text != strNodeName) oTreeNodeRef.Text = strNodeName;
                }
            }

            if (m_oArchiveTreeNode != null)
            {
                if (m_oArchiveTreeNode.Nodes.Contains(oTreeNodeRef))
                {
                    if (oTreeNodeRef.Text != strNodeName) oTreeNodeRef.Text = strNodeName;
                }
            }
        }

        public void ExpandTree_Network()
        {
            if (m_oNetworkTreeNode == null) return;
            // While display updates are disabled the request is dropped, not stored for later.
            if (!m_bEnableDisplayUpdate) return;

            m_oNetworkTreeNode.Expand();
        }

        public void CollapseTree_Network()
        {
            if (m_oNetworkTreeNode == null) return;
            // Like ExpandTree_Network, ignored while display updates are disabled.
            if (!m_bEnableDisplayUpdate) return;

            m_oNetworkTreeNode.Collapse();
        }

        /// <param name="strNodeName"></param>
        /// <param name="eImageIndex"></param>
        /// <param name="oTreeNodeTag_ArchiveRecord"></param>
        /// <returns></returns>
        public TreeNode AddTreeNode_RecordArchive(string strNodeName, eTreeCtrlImageIndex eImageIndex, TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord)
        {
            CTreeNode oNode;

            // Archive nodes need the archive node set and placed as a direct child of the frame
            // node, and a non-null name; otherwise null is returned and nothing is added.
            if (m_oFrameTreeNode == null || m_oArchiveTreeNode == null || strNodeName == null) return null;
            if (!m_oFrameTreeNode.Nodes.Contains(m_oArchiveTreeNode)) return null;

            oNode = new CTreeNode(strNodeName, m_iImageStartIndex + (int)eImageIndex, m_iImageStartIndex + (int)eImageIndex);
            // The tag carries the archive-record object, which OnAfterSelect checks for first to
            // route a selection to the archive.
            oNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M, oTreeNodeTag_ArchiveRecord);
            // Add Node to TreeView
            m_oArchiveTreeNode.Nodes.Add(oNode);
            // set name for help support
            oNode.Name = "TreeNode_RecordArchive";

            // add to help support
            PlugInModule.AddHelpSupport(oNode);

            return oNode;
        }

        public bool RemoveTreeNode_RecordArchive(MultiSequenz oMultiSequenz)
        {
            TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord;

            // Removal mirrors RemoveTreeNode_DeviceSettings: the first direct child of the archive
            // node holding this MultiSequenz loses its help support, is removed and has its tag
            // cleared.
            if (m_oArchiveTreeNode == null || oMultiSequenz == null) return false;


            foreach (TreeNode oTreeNodeLoop in m_oArchiveTreeNode.Nodes)
            {
                if (oTreeNodeLoop != null && oTreeNodeLoop.Tag != null && oTreeNodeLoop.Tag is CTreeNodeInformationTag)
                {
                    if (((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject is TreeNodeTag_ArchiveRecord)
                    {
                        oTreeNodeTag_ArchiveRecord = ((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject as TreeNodeTag_ArchiveRecord;

                        if (oTreeNodeTag_ArchiveRecord != null)
                        {
                            if (oTreeNodeTag_ArchiveRecord.MultiSequenz == oMultiSequenz)
                            {
                                if (PlugInModule != null)
                                {
                                    PlugInModule.RemoveHelpSupport(oTreeNodeLoop);
                                }
                                else Trace.WriteLine("RemoveHelpSupport() failed in " + ToString());

                                m_oArchiveTreeNode.Nodes.Remove(oTreeNodeLoop);
                                oTreeNodeLoop.Tag = null;
                                // Returning at once avoids continuing the foreach over the
                                // collection just changed.
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public TreeNode GetTreeNode_RecordArchive(MultiSequenz oMultiSequenz)
        {
            TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord;

            // Returns the first direct child of the archive node whose archive-record tag holds
            // the sequence (compared with ==), or null when there is none or the input or section
            // is missing.
            if (m_oArchiveTreeNode == null || oMultiSequenz == null) return null;

            foreach (TreeNode oTreeNodeLoop in m_oArchiveTreeNode.Nodes)
            {
                if (oTreeNodeLoop != null && oTreeNodeLoop.Tag != null && oTreeNodeLoop.Tag is CTreeNodeInformationTag)
                {
                    if (((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject is TreeNodeTag_ArchiveRecord)
                    {
                        oTreeNodeTag_ArchiveRecord = ((CTreeNodeInformationTag)oTreeNodeLoop.Tag).TreeNodeObject as TreeNodeTag_ArchiveRecord;

                        if (oTreeNodeTag_ArchiveRecord != null)
                        {
                            if (oTreeNodeTag_ArchiveRecord.MultiSequenz == oMultiSequenz) return oTreeNodeLoop;
                        }
                    }
                }
            }

            return null;
        }

        public void ExpandTree_Archive()
        {
            if (m_oArchiveTreeNode == null) return;
            // Ignored while display updates are disabled, like the network counterpart.
            if (!m_bEnableDisplayUpdate) return;

            m_oArchiveTreeNode.Expand();
        }

        public void CollapseTree_Archive()
        {
            if (m_oArchiveTreeNode == null) return;
            // Ignored while display updates are disabled.
            if (!m_bEnableDisplayUpdate) return;

            m_oArchiveTreeNode.Collapse();
        }

        /// <param name="oTreeNode"></param>
        /// <param name="oTreeNodeTag"></param>
        /// <returns></returns>
        public bool SetTreeNodeInformationTag(TreeNode oTreeNode, TreeNodeTag oTreeNodeTag)
        {
            CTreeNodeInformationTag oTag;

            if (oTreeNode == null) return false;

            // A node without a tag gets a new SBOX_M wrapper around the given object.
            if (oTreeNode.Tag == null)
            {
                oTreeNode.Tag = new CTreeNodeInformationTag(CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M, oTreeNodeTag);
                return true;
            }

            // An existing SBOX_M wrapper keeps its identity and only has its inner object
            // replaced.
            if (oTreeNode.Tag is CTreeNodeInformationTag)
            {
                oTag = (CTreeNodeInformationTag)oTreeNode.Tag;
                if (oTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M)
                {
                    oTag.TreeNodeObject = oTreeNodeTag;
                    return true;
                }
            }

            // Any other tag, including a wrapper of a different information kind, is left
            // untouched and false is returned.
            return false;
        }

        /// <param name="oaImages"></param>
        /// <param name="iImageStartIndex"></param>
        /// <returns></returns>
        public bool LoadImages(ref Image[] oaImages, int iImageStartIndex)
        {
            // The offset is stored before any image is loaded, so it is in effect even when
            // loading fails.
            m_iImageStartIndex = iImageStartIndex;
            m_iAnzImages = 8;
            // The caller's array is replaced by a new one with eight slots, filled from bitmaps
            // embedded in the module's executing assembly.
            oaImages = new Image[m_iAnzImages];

            try
            {
                oaImages[0] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_TORNETORMotion.bmp"));
                oaImages[1] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl.bmp"));
                oaImages[2] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_NetworkCtrl_Offline.bmp"));
                oaImages[3] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl.bmp"));
                oaImages[4] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Device_PropertyCtrl_Offline.bmp"));
                oaImages[5] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ManagerCtrl.bmp"));
                oaImages[6] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Record_ArchiveCtrl.bmp"));
                oaImages[7] = Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.TreeIcon_Play_ManagerCtrl.bmp"));
            }
            catch (Exception ex)
            {
                // Any failure, such as a resource name with no stream, ends the loading here, so
                // later slots stay null and false is returned after the trace.
                Trace.WriteLine(ex.ToString());

                return false;
            }
            return true;
        }

        #endregion

        #region Event callback methods

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView oTreeView = sender as TreeView;
            TreeNode oTreeNode;
            bool bMatch;
            int nAnzTabPages;
            int n;
            TabPage oTabPage;
            CTreeNodeInformationTag oTag;
            TreeNodeTag_ArchiveRecord oTreeNodeTag_ArchiveRecord;
            TreeNodeTag oTreeNodeTag;
            TabPage oSelectTabPage;

            // Events from anything other than a tree view, or arriving when the module or its tab
            // manager is gone, are ignored.
            if (oTreeView == null) return;
            if (m_oPlugInModule == null) return;
            if (m_oPlugInModule.TabCtrl_Manager == null) return;

            oTreeNode = oTreeView.SelectedNode;
            if (oTreeNode != null)
            {
                // Only a visible selected node acts on the tab control; a node inside a collapsed
                // branch does nothing.
                if (oTreeNode.IsVisible)
                {
                    if (oTreeNode.Tag == null)
                    {
                        #region Selection controls

                        bMatch = false;
                        nAnzTabPages = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages.Count;
                        for (n = 0; n < nAnzTabPages && !bMatch; n++)
                        {
                            oTabPage = m_oPlugInModule.TabCtrl_Manager.PlugInTabCtrl.TabPages[n];
                            // The first tab page whose Tag has exactly the same runtime type as
                            // the node is chosen; since GetType results are compared, a derived
                            // type does not match.
                            if (oTabPage.Tag.GetType() == oTreeNode.GetType())
                            {
                                m_oPlugInModule.TabCtrl_Manager.SelectedTab = oTabPage;
                                bMatch = true;
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        #region TreeNode information tag selection processing

                        // The frame node is checked before its tag, so it never reaches the SBOX_M
                        // tag handling below.
                        if (oTreeNode == m_oFrameTreeNode)
                        {
                            #region Frame node

                            if (PlugInModule.IsFrameworkTORNETOR)
                            {
                                // Only a framework with major version 1 and minor version 0 or 1
                                // gets the main page; e.g. 1.1 selects it, while 1.2 or 2.0 leave
                                // the tab unchanged.
                                if (PlugInModule.FrameworkVersion.FileMajorPart == 1 && PlugInModule.FrameworkVersion.FileMinorPart <= 1)
                                {
                                    // for TORNETOR V1.0/1.1 only: select the plug-in summary screen
                                    m_oPlugInModule.TabCtrl_Manager.SelectTabPage_Main();
                                }
                            }

                            #endregion
                        }
                        else
                        {
                            oTag = oTreeNode.Tag as CTreeNodeInformationTag;
                            if (oTag != null)
                            {
                                if (oTag.TreeNodeInformation == CTreeNodeInformationTag.eTreeNodeInformation.SBOX_M)
                                {
                                    // SBOX_M tree node
                                    if (oTag.TreeNodeObject is TreeNodeTag_ArchiveRecord)
                                    {
                                        #region Select record item by tree node

                                        oTreeNodeTag_ArchiveRecord = oTag.TreeNodeObject as TreeNodeTag_ArchiveRecord;
                                        if (oTreeNodeTag_ArchiveRecord.MultiSequenz != null)
                                        {
                                            // The tab manager is updated first and the archive's
                                            // selected sequence is then set to the same
                                            // MultiSequenz; an archive tag without a sequence
                                            // changes neither.
                                            m_oPlugInModule.TabCtrl_Manager.SelectPage(oTreeNodeTag_ArchiveRecord.MultiSequenz);

                                            m_oPlugInModule.MultiSequenzArchive.SelectedMultiSequenz = oTreeNodeTag_ArchiveRecord.MultiSequenz;
                                        }

                                        #endregion
                                    }
                                    else
                                    {
                                        oTreeNodeTag = oTag.TreeNodeObject as TreeNodeTag;
                                        if (oTreeNodeTag != null)
                                        {
                                            oSelectTabPage = oTreeNodeTag.TabPage;
                                            if (oSelectTabPage != null)
                                            {
                                                // A tab page the tab manager does not contain is
                                                // ignored, so the selection only moves between pages
                                                // the manager holds.
                                                if (m_oPlugInModule.TabCtrl_Manager.Contains(oSelectTabPage)) m_oPlugInModule.TabCtrl_Manager.SelectedTab = oSelectTabPage;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                }
            }
        }

        private void OnBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
        }

        private void OnGotFocus(object sender, EventArgs e)
        {
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
        }

        private void MenuPopup_Rename(object sender, EventArgs e)
        {
        }

        private void MenuPopup_Delete(object sender, EventArgs e)
        {
        }

        private void OnBeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
        }

        private void OnAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
        }

        public int DeleteTreeView()
        {
            try
            {
                // The stored delegates are removed from the tree view; any exception on the way,
                // for example from a missing frame node, is caught and traced below.
                m_oFrameTreeNode.TreeView.AfterSelect -= evAfterSelect;
                m_oFrameTreeNode.TreeView.BeforeSelect -= evBeforeSelect;
                m_oFrameTreeNode.TreeView.GotFocus -= evGotFocus;
                m_oFrameTreeNode.TreeView.LostFocus -= evLostFocus;

                // Children are taken off from the last one backwards until none remain, each
                // losing its help support before it is removed.
                while (m_oFrameTreeNode.LastNode != null)
                {
                    if (PlugInModule != null)
                    {
                        PlugInModule.RemoveHelpSupport(m_oFrameTreeNode.LastNode);
                    }
                    else Trace.WriteLine("RemoveHelpSupport() failed in " + ToString());

                    m_oFrameTreeNode.LastNode.Remove();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DeleteTreeView() : " + ex.Message);
            }

            // The result is 1 whether or not the teardown succeeded.
            return 1;
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            // Public and virtual so the module's LanguageChanged event can drive it and subclasses
            // can extend retitling.
            Translate();
        }

        #endregion

        #region Protected methods

        protected void Translate()
        {
            if (PlugInModule != null)
            {
                // Each section title comes from a translation key plus a default text handed to
                // the module's Translate; sections not yet set are skipped.
                if (m_oNetworkTreeNode != null) m_oNetworkTreeNode.Text = PlugInModule.Translate("CommonTitle.Network", "Kamera-Netzwerk");
                if (m_oRecordManagerTreeNode != null) m_oRecordManagerTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordControl", "Aufnahmesteuerung");
                if (m_oArchiveTreeNode != null) m_oArchiveTreeNode.Text = PlugInModule.Translate("CommonTitle.RecordArchive", "Aufnahmearchiv");
            }
        }

        #endregion

        #region Display update

        public bool EnableDisplayUpdate { get { return m_bEnableDisplayUpdate; } }

        /// <param name="bEnable"></param>
        public void SetEnableDisplayUpdate(bool bEnable)
        {
            // Turning updates back on does not replay skipped expands, collapses or events;
            // UpdateControls has to be called again.
            m_bEnableDisplayUpdate = bEnable;
        }

        public void UpdateControls()
        {
            if (!m_bEnableDisplayUpdate) return;

            if (m_oNetworkTreeNode != null)
            {
                if (m_oPlugInModule != null)
                {
                    // Initialized and operational networks show the online icon, no network shows
                    // the offline icon, and any other state leaves the current icon unchanged.
                    switch (m_oPlugInModule.NetworkState)
                    {
                        case eDeviceManager_NetworkState.INITIALIZED:
                        case eDeviceManager_NetworkState.OPERATIONAL:
                            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.NETWORKMANAGER;
                            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.NETWORKMANAGER;
                            break;

                        case eDeviceManager_NetworkState.NO_NETWORK:
                            m_oNetworkTreeNode.ImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.NETWORKMANAGER_OFFLINE;
                            m_oNetworkTreeNode.SelectedImageIndex = m_iImageStartIndex + (int)eTreeCtrlImageIndex.NETWORKMANAGER_OFFLINE;
                            break;
                    }
                }
            }

            // Listeners are notified after the icon refresh; the call checks the display flag
            // again for callers that raise it directly.
            DisplayUpdate_Raise();
        }

        public event EventHandler DisplayUpdate;

        public void DisplayUpdate_Raise()
        {
            // Raising is skipped while display updates are disabled.
            if (!m_bEnableDisplayUpdate) return;

            // Subscribers receive this manager as sender and null as the event arguments.
            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }
        #endregion

        #region Preferences handling

        /// <param name="strFamilyPath"></param>
        public void LoadPreferences(string strFamilyPath)
        {
        }

        /// <param name="strFamilyPath"></param>
        public void SavePreferences(string strFamilyPath)
        {
        }
        #endregion
    }

    #endregion
}
