/*
 * Tag objects for tree nodes, each pairing a node with the TabPage it shows and, in the two
 * subclasses, with a MultiSequenz or SingleSequenz object. The base class keeps the page in a
 * protected field, which subclass constructors fill directly after the protected parameterless
 * constructor has set it to null. Typed page properties read that same field back through an
 * as-cast, so they return either the object that the base TabPage property returns or null.
 */
using System.Windows.Forms;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    #region TreeNodeTag
    public class TreeNodeTag
    {
        protected TabPage m_oTabPage;


        /// <summary>
        /// Runs implicitly before each subclass constructor, which then overwrites the null with
        /// its own page.
        /// </summary>
        protected TreeNodeTag()
        {
            m_oTabPage = null;
        }
        ~TreeNodeTag()
        {
            m_oTabPage = null;
        }

        public TreeNodeTag(TabPage oTabPage)
        {
            m_oTabPage = oTabPage;
        }

        public TabPage TabPage
        {
            get
            {
                return m_oTabPage;
            }
        }
    }
    #endregion


    #region TreeNodeTag_ArchiveRecord
    public class TreeNodeTag_ArchiveRecord : TreeNodeTag
    {
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz  m_oMultiSequenz;


        public TreeNodeTag_ArchiveRecord(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz oMultiSequenz, TabPage_ArchiveRecord oTabPage_ArchiveRecord)
        {
            m_oMultiSequenz = oMultiSequenz;
            m_oTabPage = oTabPage_ArchiveRecord;
        }
        ~TreeNodeTag_ArchiveRecord()
        {
            m_oMultiSequenz = null;
            m_oTabPage = null;
        }


        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz MultiSequenz
        {
            get
            {
                return m_oMultiSequenz;
            }
        }
        public TabPage_ArchiveRecord TabPage_ArchiveRecord
        {
            get
            {
                // The constructor only accepts a TabPage_ArchiveRecord, so this cast returns the
                // stored page, or null when the constructor was given null.
                return m_oTabPage as TabPage_ArchiveRecord;
            }
        }

    }
    #endregion


    #region TreeNodeTag_DeviceSettings
    public class TreeNodeTag_DeviceSettings : TreeNodeTag
    {
        private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz m_oSingleSequenz;


        public TreeNodeTag_DeviceSettings(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz oSingleSequenz, TabPage_DeviceSettings oTabPage_DeviceSettings)
        {
            m_oSingleSequenz = oSingleSequenz;
            m_oTabPage = oTabPage_DeviceSettings;
        }
        ~TreeNodeTag_DeviceSettings()
        {
            m_oSingleSequenz = null;
            m_oTabPage = null;
        }


        public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.SingleSequenz SingleSequenz
        {
            get
            {
                return m_oSingleSequenz;
            }
        }
        public TabPage_DeviceSettings TabPage_DeviceSettings
        {
            get
            {
                // Same cast as in the archive-record tag: it is null only when the constructor
                // received null.
                return m_oTabPage as TabPage_DeviceSettings;
            }
        }
    }
    #endregion
}
