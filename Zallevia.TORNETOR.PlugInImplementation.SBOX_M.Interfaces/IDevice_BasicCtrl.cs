/*
 * Common contract for the device controls: the property, live, player, export and record control
 * interfaces all derive from it, getting display handlers for live and recorded data, a display
 * style, a preferred aspect ratio, the owning device and disposal.
 */
using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    public interface IDevice_BasicCtrl : ITabPage_BasicCtrl, IDisposable
    {
        //Methoden

        object InterfaceFunction(int iFunctionIndex, object oFunctionData);

        void UpdateData(bool saveandvalidate);

        void OnDisplayRecordData(object sender, DisplayDataEventArgs e);
        void OnDisplayLiveData(object sender, DisplayDataEventArgs e);
        //--------------------------------

        //Properties

        int DisplayStyle { get; set; }
        double DisplayPreferredAspectRatio { get; }

        IDevice Device { get; }
        bool IsUsed();
        //--------------------------------
    }
}
