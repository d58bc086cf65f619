/*
 * Record control contract: IDevice_BasicCtrl plus a single EventHandler event.
 */
using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IDevice_RecordCtrl : IDevice_BasicCtrl
    {
        //Events
        event EventHandler Device_RecordCtrl_EventHandler;
    }
}
