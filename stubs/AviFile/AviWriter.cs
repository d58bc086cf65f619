// Stand-in for the outside Windows AVI library: its error type. In namespace Base so that the
// plug-in's unqualified AviWriter.AviException resolves through its "using ...SBOX_M.Base".
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
	public class AviWriter
	{
		/// <summary>An AVI file or stream could not be created as asked.</summary>
		public class AviException : ApplicationException
		{
			public AviException(string strMessage) : base(strMessage) { }
		}
	}
}
