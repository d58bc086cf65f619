// Stand-in for the outside Windows AVI library (Video for Windows wrapper) the plug-in used: the
// codec query and stream helpers, managed. No codecs are installed here: exports are uncompressed.
using System;
using System.Collections;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.AviFile
{
	public static class Avi
	{
		/// <summary>Identifies a video compressor (four-character codes).</summary>
		public struct ICINFO
		{
			public uint fccType;
			public uint fccHandler;
		}

		/// <summary>Compression settings for a compressed video stream.</summary>
		public struct AVICOMPRESSOPTIONS
		{
			public uint fccType;
			public uint fccHandler;
			public uint dwKeyFrameEvery;
			public uint dwQuality;
			public uint dwBytesPerSecond;
			public uint dwFlags;
			public IntPtr lpFormat;
			public uint cbFormat;
			public IntPtr lpParms;
			public uint cbParms;
			public uint dwInterleaveEvery;
		}

		/// <summary>An entry of the codec list: the codec, its name (shown in lists) and what it supports.</summary>
		public class CodecProperties
		{
			private readonly ICINFO m_oCodecInfo;
			private readonly string m_strName;
			private readonly uint m_uiFlags;
			private readonly bool m_bInfoSupport;
			private readonly bool m_bConfigSupport;
			private readonly bool m_bQualitySupport;

			public CodecProperties(ICINFO oCodecInfo, string strName, uint uiFlags, bool bInfoSupport, bool bConfigSupport, bool bQualitySupport)
			{
				m_oCodecInfo = oCodecInfo;
				m_strName = strName;
				m_uiFlags = uiFlags;
				m_bInfoSupport = bInfoSupport;
				m_bConfigSupport = bConfigSupport;
				m_bQualitySupport = bQualitySupport;
			}

			public ICINFO CodecInfo { get { return m_oCodecInfo; } }
			public bool InfoSupport { get { return m_bInfoSupport; } }
			public bool QualitySupport { get { return m_bQualitySupport; } }

			public override string ToString()
			{
				return m_strName;
			}
		}

		/// <summary>Appends the installed video compressors to oaCodecProperties: there are none.</summary>
		public static void QueryCodecInfos(ref ArrayList oaCodecProperties)
		{
		}

		/// <summary>Shows a codec's configuration dialog; with no installed codec there is none to show.</summary>
		public static void ShowCodecConfigDlg(ICINFO oCodecInfo, IntPtr hWndParent, out uint uiFlagsUsed)
		{
			uiFlagsUsed = 0u;
		}

		/// <summary>Releases a stream handle; the managed streams hold none (their file is closed by AviManager).</summary>
		public static int AVIStreamRelease(IntPtr pStream)
		{
			return 0;
		}
	}
}
