/*
 * ApplicationException subclass that carries only a message text.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile
{
    public class AviFormatException : System.ApplicationException
    {
        public AviFormatException(string s) : base(s) { }
    }
}
