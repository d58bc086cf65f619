// Stand-in for the outside Windows AVI library: a managed writer of uncompressed RIFF AVI files
// (one video stream, 24-bit bottom-up DIB frames in 00db chunks, idx1 index).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile
{
	/// <summary>A new AVI file; its header sizes and frame counts are written when it is disposed.</summary>
	public class AviManager : IDisposable
	{
		private FileStream m_oFile;
		private BinaryWriter m_oWriter;
		private VideoStream m_oVideoStream;
		private long m_lPosRiffSize, m_lPosTotalFrames, m_lPosLength, m_lPosMoviSize, m_lPosMovi;
		private readonly List<uint> m_oFrameOffsets = new List<uint>();
		private readonly List<uint> m_oFrameLengths = new List<uint>();

		/// <summary>Creates strFileName (bOpen: open an existing file for reading, which this writer does not do).</summary>
		public AviManager(string strFileName, bool bOpen)
		{
			if (bOpen)
				throw new AviWriter.AviException("Reading AVI files is not supported: " + strFileName);
			m_oFile = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite);
			m_oWriter = new BinaryWriter(m_oFile);
		}

		/// <summary>Adds the video stream, sized after oFirstFrame. The plug-in hands in its still blank output
		/// bitmap here and adds every drawn frame with AddFrame, so oFirstFrame is not written as a frame.
		/// bCompress would ask for a codec: none is installed, so the stream is uncompressed.</summary>
		public VideoStream AddVideoStream(bool bCompress, double dFrameRate, Bitmap oFirstFrame)
		{
			if (m_oVideoStream != null)
				throw new AviWriter.AviException("This writer holds one video stream");
			if (dFrameRate <= 0)
				throw new AviWriter.AviException("Frame rate must be positive");
			m_oVideoStream = new VideoStream(this, dFrameRate, oFirstFrame.Width, oFirstFrame.Height);
			WriteHeaders(dFrameRate, oFirstFrame.Width, oFirstFrame.Height);
			return m_oVideoStream;
		}

		/// <summary>Adds a video stream compressed with the codec oOptions names: uncompressed (no handler or 'DIB ')
		/// is written, any other codec is not installed.</summary>
		public VideoStream AddVideoStream(Avi.AVICOMPRESSOPTIONS oOptions, double dFrameRate, Bitmap oFirstFrame)
		{
			if (oOptions.fccHandler != 0 && oOptions.fccHandler != FourCC("DIB "))
				throw new AviWriter.AviException("Video codec not installed: 0x" + oOptions.fccHandler.ToString("X8"));
			return AddVideoStream(false, dFrameRate, oFirstFrame);
		}

		internal static uint FourCC(string strCode)
		{
			byte[] ab = Encoding.ASCII.GetBytes(strCode);
			return (uint)(ab[0] | (ab[1] << 8) | (ab[2] << 16) | (ab[3] << 24));
		}

		private void WriteFourCC(string strCode)
		{
			m_oWriter.Write(Encoding.ASCII.GetBytes(strCode));
		}

		private void WriteHeaders(double dFrameRate, int iWidth, int iHeight)
		{
			uint uiFrameSize = (uint)(VideoStream.Stride(iWidth) * iHeight);
			uint uiScale = 1000, uiRate = (uint)Math.Round(dFrameRate * uiScale);

			WriteFourCC("RIFF"); m_lPosRiffSize = m_oFile.Position; m_oWriter.Write(0u); WriteFourCC("AVI ");

			WriteFourCC("LIST"); m_oWriter.Write(4u + 8u + 56u + 8u + (4u + 8u + 56u + 8u + 40u)); WriteFourCC("hdrl");
			WriteFourCC("avih"); m_oWriter.Write(56u);
			m_oWriter.Write((uint)Math.Round(1000000.0 / dFrameRate));	// dwMicroSecPerFrame
			m_oWriter.Write((uint)Math.Ceiling(uiFrameSize * dFrameRate));	// dwMaxBytesPerSec
			m_oWriter.Write(0u);					// dwPaddingGranularity
			m_oWriter.Write(0x10u);					// dwFlags: AVIF_HASINDEX
			m_lPosTotalFrames = m_oFile.Position; m_oWriter.Write(0u);	// dwTotalFrames
			m_oWriter.Write(0u);					// dwInitialFrames
			m_oWriter.Write(1u);					// dwStreams
			m_oWriter.Write(uiFrameSize);			// dwSuggestedBufferSize
			m_oWriter.Write((uint)iWidth);
			m_oWriter.Write((uint)iHeight);
			m_oWriter.Write(new byte[16]);			// dwReserved[4]

			WriteFourCC("LIST"); m_oWriter.Write(4u + 8u + 56u + 8u + 40u); WriteFourCC("strl");
			WriteFourCC("strh"); m_oWriter.Write(56u);
			WriteFourCC("vids"); WriteFourCC("DIB ");
			m_oWriter.Write(0u);					// dwFlags
			m_oWriter.Write((ushort)0); m_oWriter.Write((ushort)0);	// wPriority, wLanguage
			m_oWriter.Write(0u);					// dwInitialFrames
			m_oWriter.Write(uiScale);
			m_oWriter.Write(uiRate);				// frames per second = dwRate / dwScale
			m_oWriter.Write(0u);					// dwStart
			m_lPosLength = m_oFile.Position; m_oWriter.Write(0u);	// dwLength (frames)
			m_oWriter.Write(uiFrameSize);			// dwSuggestedBufferSize
			m_oWriter.Write(0xFFFFFFFFu);			// dwQuality: default
			m_oWriter.Write(0u);					// dwSampleSize
			m_oWriter.Write((short)0); m_oWriter.Write((short)0); m_oWriter.Write((short)iWidth); m_oWriter.Write((short)iHeight); // rcFrame

			WriteFourCC("strf"); m_oWriter.Write(40u);	// BITMAPINFOHEADER
			m_oWriter.Write(40u);
			m_oWriter.Write(iWidth);
			m_oWriter.Write(iHeight);				// positive: bottom-up rows
			m_oWriter.Write((ushort)1);				// biPlanes
			m_oWriter.Write((ushort)24);			// biBitCount
			m_oWriter.Write(0u);					// biCompression: BI_RGB
			m_oWriter.Write(uiFrameSize);
			m_oWriter.Write(0); m_oWriter.Write(0); m_oWriter.Write(0u); m_oWriter.Write(0u);

			WriteFourCC("LIST"); m_lPosMoviSize = m_oFile.Position; m_oWriter.Write(0u);
			m_lPosMovi = m_oFile.Position; WriteFourCC("movi");
		}

		internal void WriteFrame(byte[] abDib)
		{
			m_oFrameOffsets.Add((uint)(m_oFile.Position - m_lPosMovi));
			m_oFrameLengths.Add((uint)abDib.Length);
			WriteFourCC("00db"); m_oWriter.Write((uint)abDib.Length);
			m_oWriter.Write(abDib);
			if ((abDib.Length & 1) != 0) m_oWriter.Write((byte)0);
		}

		internal byte[] ReadFrame(int iFrame)
		{
			long lPos = m_oFile.Position;
			byte[] abDib = new byte[m_oFrameLengths[iFrame]];
			m_oFile.Position = m_lPosMovi + m_oFrameOffsets[iFrame] + 8;
			m_oFile.Read(abDib, 0, abDib.Length);
			m_oFile.Position = lPos;
			return abDib;
		}

		internal int FrameCount { get { return m_oFrameOffsets.Count; } }

		/// <summary>Writes the index and the sizes and frame counts into the headers, and closes the file.</summary>
		public void Dispose()
		{
			if (m_oFile == null) return;
			try
			{
				if (m_oVideoStream != null)
				{
					m_oVideoStream.Close();
					uint uiMoviSize = (uint)(m_oFile.Position - m_lPosMovi);
					WriteFourCC("idx1"); m_oWriter.Write((uint)(16 * FrameCount));
					for (int i = 0; i < FrameCount; i++)
					{
						WriteFourCC("00db");
						m_oWriter.Write(0x10u);		// AVIIF_KEYFRAME
						m_oWriter.Write(m_oFrameOffsets[i]);
						m_oWriter.Write(m_oFrameLengths[i]);
					}
					uint uiRiffSize = (uint)(m_oFile.Position - 8);
					m_oFile.Position = m_lPosRiffSize; m_oWriter.Write(uiRiffSize);
					m_oFile.Position = m_lPosTotalFrames; m_oWriter.Write((uint)FrameCount);
					m_oFile.Position = m_lPosLength; m_oWriter.Write((uint)FrameCount);
					m_oFile.Position = m_lPosMoviSize; m_oWriter.Write(uiMoviSize);
				}
				m_oWriter.Flush();
			}
			finally
			{
				m_oFile.Close();
				m_oFile = null;
				m_oWriter = null;
			}
		}
	}
}
