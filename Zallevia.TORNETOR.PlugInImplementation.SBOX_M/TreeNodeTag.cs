/*
 * Pairs a WinForms TabPage with a data object. The base type holds only the page, and the two
 * derived types add either a MultiSequenz or a SingleSequenz along with a page of the matching
 * derived page type. Derived constructors assign the protected page field directly, after C#
 * implicitly runs the protected parameterless base constructor, which sets it to null first.
 */
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    public class TreeNodeTag
    {

        #region Member## 

        /// <summary>
        /// Derived types write this field in their constructors. It stays null when built only
        /// through the protected constructor.
        /// </summary>
        protected TabPage m_oTabPage;

        #endregion
        #region Constructor/Destructor## 

        /// <summary>
        /// Only derived types can call this. C# runs it implicitly before each derived constructor
        /// body.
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

        #endregion
        #region 

        public TabPage TabPage
        {

            get
            {

                return m_oTabPage;
            }
        }
        
        #endregion
    }
    public class TreeNodeTag_ArchiveRecord : TreeNodeTag
    {

        #region Member## 

        private MultiSequenz m_oMultiSequenz;

        #endregion
        #region Constructor/Destructor## 
        /// <summary>
        /// Neither argument is checked, so either may be null.
        /// </summary>
        public TreeNodeTag_ArchiveRecord(MultiSequenz oMultiSequenz, TabPage_ArchiveRecord oTabPage_ArchiveRecord)
        {

            m_oMultiSequenz = oMultiSequenz;

            // << Base.
            m_oTabPage = oTabPage_ArchiveRecord;
        }
        ~TreeNodeTag_ArchiveRecord()
        {

            m_oMultiSequenz = null;

            // << Base.
            m_oTabPage = null;
        }

        #endregion
        #region 

        public MultiSequenz MultiSequenz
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

                // The constructor only accepts a TabPage_ArchiveRecord, so this cast yields that
                // page, or null if null was passed.
                return m_oTabPage as TabPage_ArchiveRecord;
            }
        }

        #endregion
    }
    public class TreeNodeTag_DeviceSettings : TreeNodeTag
    {

        #region Member## 

        private SingleSequenz m_oSingleSequenz;

        #endregion
        #region Constructor/Destructor## 
        public TreeNodeTag_DeviceSettings(SingleSequenz oSingleSequenz, TabPage_DeviceSettings oTabPage_DeviceSettings)
        {

            m_oSingleSequenz = oSingleSequenz;

            // << Base.
            m_oTabPage = oTabPage_DeviceSettings;
        }
        ~TreeNodeTag_DeviceSettings()
        {

            m_oSingleSequenz = null;

            // << Base.
            m_oTabPage = null;
        }

        #endregion
        #region 

        public SingleSequenz SingleSequenz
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

                // This mirrors the archive getter: the cast yields the page passed to the
                // constructor, or null.
                return m_oTabPage as TabPage_DeviceSettings;
            }
        }
        
        #endregion
    }
}
