using System;
using System.Linq;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102
{
    /// <summary>
    /// An interface should be followed by all sBOX plugin help provider classes.
    /// </summary>
    public interface IHelp_Provider_V0102
    {
         
        /// <summary>
        /// Remove help support on a UserControl.
        /// This method will be called on all from the HelpProvider managed controls when the plugin gets disabled.
        /// </summary>
        /// <param name="oObject">object that contains a help string</param>
        void RemoveHelpSupport(Object oObject);
    }
}
