// Stands in for an SBOX-M camera (not a rebuilt device): the images it "takes". Each image is a JPEG
// drawn with System.Drawing (device name, frame counter, time) wrapped in one frame record of the
// frame layout the device plug-ins' Device_SequenzDataList decodes (see the V0102 plug-in's
// Device_SequenzDataList; all integers little-endian):
//   u32 R (record length), i64 frame counter, i64 time (DateTime ticks, local), i64 duration (TimeSpan
//   ticks), i64 time to trigger (TimeSpan ticks), u32 image type (0 = JPEG), u32 format (width | height
//   << 16), i32 quality, u32 N, N x {u16 parameter ID, u8 sub-index, u8 used type, i64 value},
//   u32 J, J image bytes.

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SboxDevice
{
	public sealed class CameraFrame
	{
		public long Counter;
		public DateTime Time;
		public TimeSpan Duration;
		public TimeSpan TimeToTrigger;
		public int Width, Height, Quality;
		public byte[] Jpeg;
		public ushort[] IoIDs = new ushort[0];
		public byte[] IoTypes = new byte[0];
		public long[] IoValues = new long[0];

		/// <summary>Draws the image: a background whose brightness follows exposure × gain, a marker in the top-left corner and three text lines.</summary>
		public static CameraFrame Take(string deviceName, long counter, DateTime time, int width, int height, int quality, int brightness)
		{
			CameraFrame f = new CameraFrame { Counter = counter, Time = time, Width = width, Height = height, Quality = quality };
			using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(6, height / 16), GraphicsUnit.Pixel))
				{
					int level = Math.Max(0, Math.Min(200, brightness));
					g.Clear(Color.FromArgb(level / 2, level / 2, level));
					g.FillRectangle(Brushes.Yellow, 0, 0, Math.Max(1, width / 8), Math.Max(1, height / 8));
					float y = height / 4f;
					foreach (string line in new[] { deviceName, "Frame " + counter, time.ToString("yyyy-MM-dd HH:mm:ss.fff") })
					{
						g.DrawString(line, font, Brushes.White, width / 16f, y);
						y += font.Height * 1.2f;
					}
				}
				ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
				EncoderParameters ep = new EncoderParameters(1);
				ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
				MemoryStream ms = new MemoryStream();
				bmp.Save(ms, codec, ep);
				f.Jpeg = ms.ToArray();
			}
			return f;
		}

		public byte[] Record()
		{
			int n = IoIDs.Length;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write((uint)(56 + 12 * n + Jpeg.Length));
			w.Write(Counter);
			w.Write(Time.Ticks);
			w.Write(Duration.Ticks);
			w.Write(TimeToTrigger.Ticks);
			w.Write((uint)0);
			w.Write((uint)((Width & 0xFFFF) | (Height << 16)));
			w.Write(Quality);
			w.Write((uint)n);
			for (int i = 0; i < n; i++) { w.Write(IoIDs[i]); w.Write((byte)0); w.Write(IoTypes[i]); w.Write(IoValues[i]); }
			w.Write((uint)Jpeg.Length);
			w.Write(Jpeg);
			return ms.ToArray();
		}
	}
}
