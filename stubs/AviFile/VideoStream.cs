// Stand-in for the outside Windows AVI library: the video stream of a managed AviManager; frames
// are stored as uncompressed 24-bit bottom-up DIBs.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile
{
	public class VideoStream : AviStream
	{
		private AviManager m_oAviManager;
		private readonly double m_dFrameRate;
		private readonly int m_iWidth, m_iHeight;

		internal VideoStream(AviManager oAviManager, double dFrameRate, int iWidth, int iHeight)
		{
			m_oAviManager = oAviManager;
			m_dFrameRate = dFrameRate;
			m_iWidth = iWidth;
			m_iHeight = iHeight;
			writeCompressed = false;
		}

		/// <summary>Bytes per DIB row: 3 per pixel, padded to 4.</summary>
		internal static int Stride(int iWidth)
		{
			return (iWidth * 3 + 3) & ~3;
		}

		/// <summary>Appends a frame; it must have the stream's size.</summary>
		public void AddFrame(Bitmap oBitmap)
		{
			if (m_oAviManager == null)
				throw new AviWriter.AviException("The stream is closed");
			if (oBitmap.Width != m_iWidth || oBitmap.Height != m_iHeight)
				throw new AviFormatException("Frame size " + oBitmap.Width + "x" + oBitmap.Height + " differs from the stream's " + m_iWidth + "x" + m_iHeight);

			int iStride = Stride(m_iWidth);
			byte[] abDib = new byte[iStride * m_iHeight];
			BitmapData oData = oBitmap.LockBits(new Rectangle(0, 0, m_iWidth, m_iHeight), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			try
			{
				for (int y = 0; y < m_iHeight; y++)	// DIB rows run bottom-up
					Marshal.Copy(IntPtr.Add(oData.Scan0, y * oData.Stride), abDib, (m_iHeight - 1 - y) * iStride, m_iWidth * 3);
			}
			finally
			{
				oBitmap.UnlockBits(oData);
			}
			m_oAviManager.WriteFrame(abDib);
		}

		/// <summary>Writes this stream's frames so far into a new AVI file.</summary>
		public override void ExportStream(string strFileName)
		{
			if (m_oAviManager == null)
				throw new AviWriter.AviException("The stream is closed");
			using (AviManager oTarget = new AviManager(strFileName, false))
			using (Bitmap oFrame = new Bitmap(m_iWidth, m_iHeight, PixelFormat.Format24bppRgb))
			{
				VideoStream oTargetStream = null;
				for (int i = 0; i < m_oAviManager.FrameCount; i++)
				{
					byte[] abDib = m_oAviManager.ReadFrame(i);
					BitmapData oData = oFrame.LockBits(new Rectangle(0, 0, m_iWidth, m_iHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
					for (int y = 0; y < m_iHeight; y++)
						Marshal.Copy(abDib, (m_iHeight - 1 - y) * Stride(m_iWidth), IntPtr.Add(oData.Scan0, y * oData.Stride), m_iWidth * 3);
					oFrame.UnlockBits(oData);
					if (oTargetStream == null)
						oTargetStream = oTarget.AddVideoStream(false, m_dFrameRate, oFrame);
					oTargetStream.AddFrame(oFrame);
				}
			}
		}

		public override void Close()
		{
			base.Close();
			m_oAviManager = null;
		}
	}
}
