using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102
{
    /// <summary>
    /// The help host of the V0102 classes: a help host that can also remove the help support it added.
    /// </summary>
    public interface IHelp_Host_V0102 : IHelp_Provider_V0102
    {
    }

    /// <summary>
    /// A single sequence as the V0102 device plug-ins see it.
    /// </summary>
    public interface ISingleSequenz_V0102 : ISingleSequenz
    {
    }

    /// <summary>
    /// A device as the V0102 device plug-ins implement it.
    /// </summary>
    public interface IDevice_V0102 : V0101.IDevice_V0101
    {
    }
}
