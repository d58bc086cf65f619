/*
 * Contract for the tab page shown for an archive record: it combines the basic tab-page
 * interfaces, disposability and a settable caption Text.
 */
using System;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces
{
  public interface ITabPage_ArchiveRecord : ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl, IDisposable
  {
    string Text { get; set; }
  }
}
