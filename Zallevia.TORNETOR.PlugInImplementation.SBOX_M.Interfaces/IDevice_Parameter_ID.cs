/*
 * Identifies a parameter by a 16-bit ID, a byte subindex and a name, and is comparable.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IDevice_Parameter_ID : IComparable
    {
        ushort ID { get; set; }
        byte SubIndex { get; set; }
        string Name { get; set; }
    }
}
