using System;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102
{
    /// <summary>
    /// Provides access to several SBOX network properties.
    /// </summary>
    public interface IDevice_NetworkProperties_V0102 : IDevice_NetworkProperties_V0101, IDevice_NetworkProperties
    {
        /// <summary>
        /// Version of the bootloader of this device.
        /// </summary>
        Version BootloaderVersion { get; set; }

    }
}
