/*
 * Base for AVI stream wrappers: subclasses fill in the handles, which are exposed internally and
 * released by Close.
 */
using System;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile
{
	public abstract class AviStream
	{
		protected int aviFile;
		protected IntPtr aviStream, compressedStream;
		protected bool writeCompressed;


		abstract public void ExportStream(string fileName);


		internal int FilePointer
		{
			get{ return aviFile; }
		}
		internal virtual IntPtr StreamPointer
		{
			get{ return aviStream; }
		}
		internal bool WriteCompressed
		{
			get{ return writeCompressed; }
		}


		public virtual void Close()
		{
			// The compressed stream is released only when writeCompressed is set; StreamPointer is
			// virtual, so an override chooses which pointer is released last.
			if( writeCompressed )
				Avi.AVIStreamRelease(compressedStream);
			Avi.AVIStreamRelease(StreamPointer);
		}
	}
}
