// Stands in for an SBOX-M camera (not a rebuilt device): telegram framing, the HTTP wrapping of the
// data and message ports, md5-crypt and the camera's parameter table, as the plug-in's code expects
// them (Base DeviceManager_DataPackage_M.cs, device plug-ins' Device_DataPackage.cs / CANBinary*.cs).

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace SboxDevice
{
	/// <summary>Telegram: 8-byte name, u16 0, u16 1, u16 version, u16 header data, 6 zero bytes, u32 L = payload + 4, payload, u32 0.</summary>
	public static class Telegram
	{
		public const int HeaderLength = 26;

		public static byte[] Build(string name, byte[] payload, ushort headerData = 0)
		{
			if (payload == null) payload = new byte[0];
			byte[] t = new byte[HeaderLength + payload.Length + 4];
			BinaryWriter w = new BinaryWriter(new MemoryStream(t));
			for (int i = 0; i < 8; i++) w.Write((byte)(i < name.Length ? name[i] : '_'));
			w.Write((ushort)0); w.Write((ushort)1); w.Write((ushort)0); w.Write(headerData);
			w.Write(new byte[6]);
			w.Write((uint)(payload.Length + 4));
			w.Write(payload);
			w.Write((uint)0);
			return t;
		}

		public static string Name(byte[] t)
		{
			if (t == null || t.Length < 8) return "";
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < 8; i++) sb.Append((char)t[i]);
			return sb.ToString();
		}

		public static ushort HeaderData(byte[] t) { return t.Length >= 16 ? BitConverter.ToUInt16(t, 14) : (ushort)0; }

		/// <summary>The payload: L − 4 bytes after the header (a "-DFILE__" telegram, whose L is the whole length, is read by the caller).</summary>
		public static byte[] Payload(byte[] t)
		{
			if (t == null || t.Length < HeaderLength) return new byte[0];
			long l = BitConverter.ToUInt32(t, 22) - 4L;
			int n = (int)Math.Max(0, Math.Min(l, t.Length - HeaderLength));
			byte[] p = new byte[n];
			Array.Copy(t, HeaderLength, p, 0, n);
			return p;
		}

		public static byte[] Concat(params byte[][] parts)
		{
			MemoryStream ms = new MemoryStream();
			foreach (byte[] p in parts) ms.Write(p, 0, p.Length);
			return ms.ToArray();
		}
	}

	/// <summary>One HTTP connection: reads "POST /TORNETOR_MA" requests (header, then Content-Length bytes), writes replies.</summary>
	public sealed class HttpConnection
	{
		private readonly NetworkStream m_stream;
		private readonly MemoryStream m_pending = new MemoryStream();

		public HttpConnection(NetworkStream stream) { m_stream = stream; }

		/// <summary>Reads one request; false when the peer closed the connection.</summary>
		public bool ReadRequest(out string head, out byte[] body)
		{
			head = null; body = null;
			byte[] buf = new byte[16384];
			int end;
			while ((end = IndexOfHeaderEnd()) < 0)
			{
				int n = m_stream.Read(buf, 0, buf.Length);
				if (n <= 0) return false;
				m_pending.Write(buf, 0, n);
			}
			byte[] all = m_pending.ToArray();
			head = Encoding.ASCII.GetString(all, 0, end);
			int length = 0;
			string value = HeaderValue(head, "Content-Length");
			if (value != null) int.TryParse(value.Trim(), out length);
			if (length > 0 && all.Length - (end + 4) < length && "100-continue".Equals(HeaderValue(head, "Expect"), StringComparison.OrdinalIgnoreCase))
				Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
			MemoryStream bodyStream = new MemoryStream();
			bodyStream.Write(all, end + 4, Math.Min(length, all.Length - (end + 4)));
			int rest = all.Length - (end + 4) - (int)bodyStream.Length;
			while (bodyStream.Length < length)
			{
				int n = m_stream.Read(buf, 0, (int)Math.Min(buf.Length, length - bodyStream.Length));
				if (n <= 0) return false;
				bodyStream.Write(buf, 0, n);
			}
			m_pending.SetLength(0);
			if (rest > 0) m_pending.Write(all, all.Length - rest, rest);
			body = bodyStream.ToArray();
			return true;
		}

		/// <summary>Reply header and body in one write: the plug-in's first Read takes at most 140 bytes and needs the whole header in it.</summary>
		public void WriteReply(byte[] body, bool close)
		{
			string header = "HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\n" + (close ? "Connection: close\r\n" : "") + "\r\n";
			Write(Telegram.Concat(Encoding.ASCII.GetBytes(header), body));
		}

		public void WriteStatus(string status)
		{
			Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
		}

		private void Write(byte[] data) { m_stream.Write(data, 0, data.Length); m_stream.Flush(); }

		private int IndexOfHeaderEnd()
		{
			byte[] b = m_pending.GetBuffer();
			for (int i = 0; i + 3 < m_pending.Length; i++)
				if (b[i] == '\r' && b[i + 1] == '\n' && b[i + 2] == '\r' && b[i + 3] == '\n') return i;
			return -1;
		}

		public static string HeaderValue(string head, string name)
		{
			foreach (string line in head.Split(new[] { "\r\n" }, StringSplitOptions.None))
			{
				int c = line.IndexOf(':');
				if (c > 0 && string.Equals(line.Substring(0, c).Trim(), name, StringComparison.OrdinalIgnoreCase))
					return line.Substring(c + 1).Trim();
			}
			return null;
		}

		/// <summary>
		/// A message pushed on the message port: the device posts to the plug-in. The plug-in's first Read
		/// takes up to 140 bytes and then exactly the rest of the Content-Length, so a shorter message gets
		/// zero bytes after its telegram up to 140 in all: its first read can then never take in the start
		/// of the next message (the telegram's own length field ends what the plug-in parses).
		/// </summary>
		public static byte[] Message(byte[] telegram)
		{
			const string post = "POST /TORNETOR_MA HTTP/1.1\r\nContent-Length: ";
			int length = Math.Max(telegram.Length, 140 - (post.Length + 2 + 4));	// two-digit length: 140 bytes in all
			byte[] body = new byte[length];
			Array.Copy(telegram, body, telegram.Length);
			return Telegram.Concat(Encoding.ASCII.GetBytes(post + length + "\r\n\r\n"), body);
		}

	}

	/// <summary>md5-crypt ("$1$salt$hash"), as the device keeps its password; the plug-in sends it with an empty salt.</summary>
	public static class Md5Crypt
	{
		private const string Itoa64 = "./0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

		public static string Crypt(string password, string salt = "")
		{
			byte[] pw = Encoding.ASCII.GetBytes(password);
			byte[] s = Encoding.ASCII.GetBytes(salt);
			byte[] magic = Encoding.ASCII.GetBytes("$1$");
			byte[] alt = Md5(pw, s, pw);
			MemoryStream ctx = new MemoryStream();
			Add(ctx, pw, magic, s);
			for (int pl = pw.Length; pl > 0; pl -= 16) ctx.Write(alt, 0, Math.Min(16, pl));
			for (int i = pw.Length; i != 0; i >>= 1) ctx.WriteByte((i & 1) != 0 ? (byte)0 : pw[0]);
			byte[] final = Md5(ctx.ToArray());
			for (int i = 0; i < 1000; i++)
			{
				MemoryStream c = new MemoryStream();
				Add(c, (i & 1) != 0 ? pw : final);
				if (i % 3 != 0) Add(c, s);
				if (i % 7 != 0) Add(c, pw);
				Add(c, (i & 1) != 0 ? final : pw);
				final = Md5(c.ToArray());
			}
			StringBuilder sb = new StringBuilder("$1$" + salt + "$");
			To64(sb, (final[0] << 16) | (final[6] << 8) | final[12], 4);
			To64(sb, (final[1] << 16) | (final[7] << 8) | final[13], 4);
			To64(sb, (final[2] << 16) | (final[8] << 8) | final[14], 4);
			To64(sb, (final[3] << 16) | (final[9] << 8) | final[15], 4);
			To64(sb, (final[4] << 16) | (final[10] << 8) | final[5], 4);
			To64(sb, final[11], 2);
			return sb.ToString();
		}

		private static void Add(MemoryStream ms, params byte[][] parts) { foreach (byte[] p in parts) ms.Write(p, 0, p.Length); }
		private static byte[] Md5(params byte[][] parts) { MemoryStream ms = new MemoryStream(); Add(ms, parts); using (MD5 md5 = MD5.Create()) return md5.ComputeHash(ms.ToArray()); }
		private static void To64(StringBuilder sb, int v, int n) { while (n-- > 0) { sb.Append(Itoa64[v & 0x3F]); v >>= 6; } }
	}

	/// <summary>
	/// The camera's parameters in the order of the device plug-ins' parameter lists (V0102 Device_ParameterList
	/// InitParameterArray: 46 entries; V0101 the first 38, V0100 the first 35). PARAM_ records are
	/// [u8 size][u16 ID][u8 sub-index][value], size 4 (i32) or 8 (i64); size 255 is followed by a u32 size.
	/// Limits (_Min/_Max) and the sensor version are the device's own and are not overwritten by a write.
	/// RecordDurationType (the device tab's "Aufnahmedauer"): 0 "Maximale Länge", 1 "Festgelegte Länge" of RecordDuration ms.
	/// </summary>
	public sealed class CameraParameter
	{
		public readonly ushort ID; public readonly string Name; public readonly bool IsLong; public readonly bool ReadOnly; public readonly long Default;
		private CameraParameter(ushort id, string name, long def, bool isLong = false, bool readOnly = false) { ID = id; Name = name; Default = def; IsLong = isLong; ReadOnly = readOnly; }

		public static readonly CameraParameter[] List =
		{
			new CameraParameter(0x2304, "FrameRate", 10), new CameraParameter(0x2305, "FrameRate_Min", 1, readOnly: true), new CameraParameter(0x2306, "FrameRate_Max", 400, readOnly: true),
			new CameraParameter(0x2307, "FrameRateUnit", 0),
			new CameraParameter(0x2301, "ExposureTime", 1000), new CameraParameter(0x2302, "ExposureTime_Min", 33, readOnly: true), new CameraParameter(0x2303, "ExposureTime_Max", 10000, readOnly: true),
			new CameraParameter(0x2308, "Gain", 3), new CameraParameter(0x2309, "Gain_Min", 1, readOnly: true), new CameraParameter(0x230A, "Gain_Max", 11, readOnly: true),
			new CameraParameter(0x230B, "AutoBrightness", 0), new CameraParameter(0x230C, "FrameDepth", 8),
			new CameraParameter(0x2208, "FrameWidth", 640), new CameraParameter(0x2209, "FrameWidth_Min", 2, readOnly: true), new CameraParameter(0x220A, "FrameWidth_Max", 640, readOnly: true),
			new CameraParameter(0x220B, "FrameHeight", 480), new CameraParameter(0x220C, "FrameHeight_Min", 3, readOnly: true), new CameraParameter(0x220D, "FrameHeight_Max", 480, readOnly: true),
			new CameraParameter(0x2206, "Position_X", 0), new CameraParameter(0x2207, "Position_Y", 0),
			new CameraParameter(0x220E, "ImageQuality", 0), new CameraParameter(0x220F, "ImageQuality_Min", 0, readOnly: true), new CameraParameter(0x2210, "ImageQuality_Max", 4, readOnly: true),
			new CameraParameter(0x2211, "ImageProcess", 0),
			new CameraParameter(0x2401, "RecordTriggerPrePost", 1), new CameraParameter(0x2402, "RecordTriggerDelay", 0, true),
			new CameraParameter(0x2403, "RecordTriggerDelay_Min", 0, true, true), new CameraParameter(0x2404, "RecordTriggerDelay_Max", 10000, true, true),
			new CameraParameter(0x2405, "RecordType", 0),
			new CameraParameter(0x2406, "RecordDurationType", 1), new CameraParameter(0x2407, "RecordDuration", 1000, true),
			new CameraParameter(0x2408, "RecordDuration_Min", 0, true, true), new CameraParameter(0x2409, "RecordDuration_Max", 5000, true, true),
			new CameraParameter(0x240A, "RecordRepeat", 0),
			new CameraParameter(0x230D, "LightCtrl", -1),
			// V0100's list ends here (35), V0101's after the next three (38).
			new CameraParameter(0x2501, "TriggerInputType", 2),
			new CameraParameter(0x240B, "RecordRepeat_MaxNumRecords", 1),
			new CameraParameter(0x2216, "AutoSizeFrame", 1),
			new CameraParameter(0x230E, "SensorVersion", 1, readOnly: true),
			new CameraParameter(0x230F, "DualSlopeResetTime", 10), new CameraParameter(0x2310, "DualSlopeResetTime_Min", 5, readOnly: true), new CameraParameter(0x2311, "DualSlopeResetTime_Max", 95, readOnly: true),
			new CameraParameter(0x2312, "DualSlopeResetLevel", 60), new CameraParameter(0x2313, "DualSlopeResetLevel_Min", 1, readOnly: true), new CameraParameter(0x2314, "DualSlopeResetLevel_Max", 95, readOnly: true),
			new CameraParameter(0x2315, "DualSlopeMode", 0),
		};

		/// <summary>How many entries of List the device plug-in of the given version exchanges.</summary>
		public static int CountFor(Version pluginVersion)
		{
			if (pluginVersion.Major == 1 && pluginVersion.Minor == 0) return 35;
			if (pluginVersion.Major == 1 && pluginVersion.Minor == 1) return 38;
			return List.Length;
		}

		public static byte[] Write(IDictionary<ushort, long> values, int count)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			for (int i = 0; i < count; i++)
			{
				CameraParameter p = List[i];
				w.Write((byte)(p.IsLong ? 8 : 4)); w.Write(p.ID); w.Write((byte)0);
				if (p.IsLong) w.Write(values[p.ID]); else w.Write((int)values[p.ID]);
			}
			return ms.ToArray();
		}

		/// <summary>Reads records and returns (ID, value) of each; sub-index other than 0 and unknown sizes are skipped.</summary>
		public static List<KeyValuePair<ushort, long>> Read(byte[] data)
		{
			List<KeyValuePair<ushort, long>> result = new List<KeyValuePair<ushort, long>>();
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			while (r.BaseStream.Position + 4 <= r.BaseStream.Length)
			{
				uint size = r.ReadByte(); ushort id = r.ReadUInt16(); byte sub = r.ReadByte();
				if (size == 255 && r.BaseStream.Position + 4 <= r.BaseStream.Length) size = r.ReadUInt32();
				if (r.BaseStream.Position + size > r.BaseStream.Length) break;
				long value; bool known = true;
				switch (size)
				{
					case 1: value = r.ReadByte(); break;
					case 2: value = r.ReadInt16(); break;
					case 4: value = r.ReadInt32(); break;
					case 8: value = r.ReadInt64(); break;
					default: r.BaseStream.Position += size; value = 0; known = false; break;
				}
				if (known && sub == 0) result.Add(new KeyValuePair<ushort, long>(id, value));
			}
			return result;
		}
	}
}
