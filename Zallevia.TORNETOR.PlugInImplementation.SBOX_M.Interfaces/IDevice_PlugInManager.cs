using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// A factory for a plug-in's devices and their sequence data lists.
    /// </summary>
    public interface IDevice_PlugInManager : ICloneable
    {
        //Eigentliches Object laden
        ISequenzDataList CreateSequenceDataList();

        //Eigentliches Device erzeugen
        IDevice CreateDevice();
    }
}
