/*
 * Delegate signature for handlers receiving read or write progress updates.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    #region delegates

    public delegate void ProgressIOEventHandler(object sender, ProgressIOEventArgs e);
    
    #endregion delegates
}
