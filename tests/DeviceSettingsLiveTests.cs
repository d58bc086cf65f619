namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
}
