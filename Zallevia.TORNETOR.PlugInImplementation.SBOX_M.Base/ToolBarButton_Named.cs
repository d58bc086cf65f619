using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Voraussetzung für die Benutzung der eigentlich deprecated Methode ToolBar.Buttons.Find(...)
    /// </summary>
    public class ToolBarButton_Named : System.Windows.Forms.ToolBarButton
    {
        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Starts as an empty string, so Name is never null unless a caller assigns null.
        /// </summary>
        private String m_strName = "";
    }
}
