using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// AddHelpSupport attaches an object to the host's help. HelpHost can be null, so check it
    /// first.
    /// </summary>
    public interface IHelp_Provider
    {
        // Bei Erzeugung auf das HelpDelegate bei Host setzen
		void AddHelpSupport(Object oObject);                       
        IHelp_Host HelpHost { get; }					// kann auch null sein !
    }
}
