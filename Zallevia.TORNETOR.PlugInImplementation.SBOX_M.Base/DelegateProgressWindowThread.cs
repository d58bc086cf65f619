/*
 * Defines the signature for work that receives a progress callback and input data and returns an
 * object result.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base 
{
	public delegate object DelegateProgressWindowThread(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IProgressCallback itfProgressCallback,
														object ProcessData);
}
