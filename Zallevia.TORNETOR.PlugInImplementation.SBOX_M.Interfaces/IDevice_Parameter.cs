/*
 * A single device parameter: the ID, subindex and name from its base interface, a boxed value-type
 * Value with its UsedType, a modified flag and a change event.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IDevice_Parameter : IDevice_Parameter_ID, IComparable
    {
        Type UsedType { get; }
        System.ValueType Value { get; set; }

        bool ModifiedFlag { get; set; }
        event EventHandler ValueChanged;
    }
}
