// Stands in for the SBOX-M boot-loader's shell (eShell): the device side of the UDP protocol the
// plug-in's Firmware layer (EShell.cs, whose header holds the command table) speaks. It holds the
// device's flash image, FRAM and RAM and answers every command from them. Not the real boot loader.
//
// Memory of this stand-in:
//   flash 1 MB, memory-mapped at 0x00000000      RAM 64 MB at 0xA0000000 (kept sparse)
//   REDBOOT            0x00000000  0x20000       ZALLEVIA CONFIG 0  0x000C0000  0x1000
//   BOOTFPGA           0x00020000  0x20000       ZALLEVIA CONFIG 1  0x000C1000  0x1000
//   APPLICATION        0x00040000  0x40000       FIS DIRECTORY      0x000FF000  0x1000
//   ZALLEVIA FRAM      FRAM 0x0000 0x2000
// APPLICATION block header: 4 x i32 application version (major, minor, build, revision), then
// u8 length + ASCII application name; an erased block (0xFF) reads as version 0.0.0.0, no name.
// ZALLEVIA CONFIG 0: 4 "RedBoot Config", 20 IPv4, 24 mask, 52 gateway, 60 i32 address mode,
// 580 i16 host-name length + text, 838 i16 domain length + text, 1612 4 x i32 boot-loader version.
// ZALLEVIA CONFIG 1: 0 i32 data port, 4 i32 message port, 292 i32 search TTL.
// FIS DIRECTORY holds the flash table in the layout of the "FT" reply.
// Shells of one process on the same endpoint share one socket, as a broadcast reaches every booting
// device: each answers the requests for its unique ID, "ID" with 0 the device last reset (Reset).

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SboxDevice
{
	public sealed class ShellServer : IDisposable
	{
		private const uint FlashBase = 0x00000000;
		private const uint FlashSize = 0x00100000;
		private const uint RamBase = 0xA0000000;
		private const uint RamSize = 0x04000000;
		private const int RamPageSize = 0x10000;
		private const int MaxChunkLength = 8192;

		private sealed class Entry
		{
			public string Name;
			public uint Start;
			public uint Length;
			public byte StorageType; // 0 FLASH, 1 FRAM

			public Entry(string name, uint start, uint length, byte storageType)
			{
				Name = name;
				Start = start;
				Length = length;
				StorageType = storageType;
			}
		}

		private readonly Entry[] m_entries =
		{
			new Entry("REDBOOT", 0x00000000, 0x20000, 0),
			new Entry("BOOTFPGA", 0x00020000, 0x20000, 0),
			new Entry("APPLICATION", 0x00040000, 0x40000, 0),
			new Entry("ZALLEVIA CONFIG 0", 0x000C0000, 0x1000, 0),
			new Entry("ZALLEVIA CONFIG 1", 0x000C1000, 0x1000, 0),
			new Entry("FIS DIRECTORY", 0x000FF000, 0x1000, 0),
			new Entry("ZALLEVIA FRAM", 0x0000, 0x2000, 1),
		};

		private readonly object m_lock = new object();
		private readonly byte[] m_flash = new byte[FlashSize];
		private readonly byte[] m_fram = new byte[0x2000];
		private readonly Dictionary<uint, byte[]> m_ramPages = new Dictionary<uint, byte[]>();
		private readonly long m_uniqueID;
		private readonly string m_deviceName;
		private readonly string m_hardwareVersion;
		private readonly uint m_applicationTypeID;
		private readonly Shared m_shared;

		/// <summary>One endpoint's socket, the shells on it and the one last reset into its boot loader.</summary>
		private sealed class Shared
		{
			public string Key;
			public UdpClient Udp;
			public Thread Thread;
			public readonly List<ShellServer> Servers = new List<ShellServer>();
			public ShellServer Booting;
		}
		private static readonly Dictionary<string, Shared> s_shared = new Dictionary<string, Shared>();

		/// <summary>address: the device's; shellAddress: the endpoint's (null = address).</summary>
		public ShellServer(IPAddress address, int port, long uniqueID, string deviceName, string hardwareVersion, uint applicationTypeID, Version applicationVersion, IPAddress shellAddress = null)
		{
			shellAddress = shellAddress ?? address;
			if (!IPAddress.IsLoopback(shellAddress) || shellAddress.AddressFamily != AddressFamily.InterNetwork)
				throw new ArgumentException("The shell stand-in listens on 127.0.0.x only.", "address");
			m_uniqueID = uniqueID & 0xFFFFFFFFFFFFL;
			m_deviceName = deviceName;
			m_hardwareVersion = hardwareVersion;
			m_applicationTypeID = applicationTypeID;

			for (int i = 0; i < m_flash.Length; i++) m_flash[i] = 0xFF;

			BinaryWriter app = Writer("APPLICATION");
			foreach (int v in new[] { applicationVersion.Major, applicationVersion.Minor, Math.Max(0, applicationVersion.Build), Math.Max(0, applicationVersion.Revision) })
				app.Write(v);
			WriteText8(app, "SBOX-M");

			Array.Clear(m_flash, (int)Find("ZALLEVIA CONFIG 0").Start, 0x1000);
			BinaryWriter cfg0 = Writer("ZALLEVIA CONFIG 0");
			cfg0.Seek(4, SeekOrigin.Begin); cfg0.Write(Encoding.ASCII.GetBytes("RedBoot Config"));
			cfg0.Seek(20, SeekOrigin.Begin); cfg0.Write(address.GetAddressBytes());
			cfg0.Seek(24, SeekOrigin.Begin); cfg0.Write(new byte[] { 255, 0, 0, 0 });
			cfg0.Seek(52, SeekOrigin.Begin); cfg0.Write(new byte[] { 0, 0, 0, 0 });
			cfg0.Seek(60, SeekOrigin.Begin); cfg0.Write(0);
			string hostName = deviceName.Length > 255 ? deviceName.Substring(0, 255) : deviceName;
			cfg0.Seek(580, SeekOrigin.Begin); cfg0.Write((short)hostName.Length); cfg0.Write(Encoding.ASCII.GetBytes(hostName));
			cfg0.Seek(838, SeekOrigin.Begin); cfg0.Write((short)0);
			cfg0.Seek(1612, SeekOrigin.Begin); cfg0.Write(1); cfg0.Write(0); cfg0.Write(0); cfg0.Write(0);

			Array.Clear(m_flash, (int)Find("ZALLEVIA CONFIG 1").Start, 0x1000);
			BinaryWriter cfg1 = Writer("ZALLEVIA CONFIG 1");
			cfg1.Write(10000); cfg1.Write(10001);
			cfg1.Seek(292, SeekOrigin.Begin); cfg1.Write(32);

			byte[] table = FlashTable();
			Array.Copy(table, 0, m_flash, Find("FIS DIRECTORY").Start, table.Length);

			IPEndPoint endPoint = new IPEndPoint(shellAddress, port);
			lock (s_shared)
			{
				if (!s_shared.TryGetValue(endPoint.ToString(), out m_shared))
					s_shared[endPoint.ToString()] = m_shared = new Shared { Key = endPoint.ToString(), Udp = new UdpClient(endPoint) };
				m_shared.Servers.Add(this);
			}
		}

		public void Start()
		{
			lock (s_shared)
			{
				if (m_shared.Thread != null) return;
				m_shared.Thread = new Thread(Run);
				m_shared.Thread.IsBackground = true;
				m_shared.Thread.Name = "ShellServer";
				m_shared.Thread.Start();
			}
		}

		public void Dispose()
		{
			lock (s_shared)
			{
				m_shared.Servers.Remove(this);
				if (m_shared.Booting == this) m_shared.Booting = null;
				if (m_shared.Servers.Count > 0) return;
				s_shared.Remove(m_shared.Key);
				m_shared.Udp.Close();
			}
			if (m_shared.Thread != null) m_shared.Thread.Join(2000);
		}

		/// <summary>The device was reset into its boot loader: it answers "ID" with 0 (until then the first shell on the endpoint does).</summary>
		public void Reset()
		{
			lock (s_shared) m_shared.Booting = this;
		}

		/// <summary>The version in the APPLICATION block's header, i.e. of the last application flashed.</summary>
		public Version ApplicationVersion
		{
			get
			{
				lock (m_lock)
				{
					BinaryReader r = Reader("APPLICATION");
					return new Version(Math.Max(0, r.ReadInt32()), Math.Max(0, r.ReadInt32()), Math.Max(0, r.ReadInt32()), Math.Max(0, r.ReadInt32()));
				}
			}
		}

		/// <summary>A copy of the named flash or FRAM entry's bytes.</summary>
		public byte[] ReadFlash(string entryName)
		{
			lock (m_lock)
			{
				Entry e = Find(entryName);
				byte[] data = new byte[e.Length];
				Array.Copy(e.StorageType == 1 ? m_fram : m_flash, e.Start, data, 0, e.Length);
				return data;
			}
		}

		private Entry Find(string name)
		{
			foreach (Entry e in m_entries)
				if (e.Name == name) return e;
			throw new ArgumentException("no flash entry " + name);
		}

		private BinaryWriter Writer(string name)
		{
			Entry e = Find(name);
			return new BinaryWriter(new MemoryStream(m_flash, (int)e.Start, (int)e.Length));
		}

		private BinaryReader Reader(string name)
		{
			Entry e = Find(name);
			return new BinaryReader(new MemoryStream(m_flash, (int)e.Start, (int)e.Length));
		}

		private static void WriteText8(BinaryWriter w, string text)
		{
			w.Write((byte)text.Length);
			w.Write(Encoding.ASCII.GetBytes(text));
		}

		private static string ReadText8(BinaryReader r)
		{
			int length = r.ReadByte();
			return length == 0xFF ? "" : Encoding.ASCII.GetString(r.ReadBytes(length));
		}

		private byte[] FlashTable()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write((ushort)m_entries.Length);
			foreach (Entry e in m_entries)
			{
				w.Write(e.Start);
				w.Write(e.Length);
				w.Write(e.StorageType);
				WriteText8(w, e.Name);
			}
			return ms.ToArray();
		}

		private byte[] Identity()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			BinaryReader cfg0 = Reader("ZALLEVIA CONFIG 0");
			cfg0.BaseStream.Position = 20;
			byte[] ipv4 = cfg0.ReadBytes(4);
			cfg0.BaseStream.Position = 1612;
			int[] boot = { cfg0.ReadInt32(), cfg0.ReadInt32(), cfg0.ReadInt32(), cfg0.ReadInt32() };
			BinaryReader app = Reader("APPLICATION");
			int[] version = { app.ReadInt32(), app.ReadInt32(), app.ReadInt32(), app.ReadInt32() };
			string applicationName = ReadText8(app);

			w.Write(m_applicationTypeID);
			w.Write(ipv4);
			foreach (int v in version) w.Write(Math.Max(0, v));
			foreach (int v in boot) w.Write(Math.Max(0, v));
			WriteText8(w, m_deviceName.Length > 255 ? m_deviceName.Substring(0, 255) : m_deviceName);
			WriteText8(w, applicationName);
			WriteText8(w, m_hardwareVersion);
			return ms.ToArray();
		}

		// ---- memory access (flash memory-mapped, RAM sparse) ----

		private bool InFlash(uint address, uint length)
		{
			return address >= FlashBase && length <= FlashSize && address - FlashBase <= FlashSize - length;
		}

		private bool InRam(uint address, uint length)
		{
			return address >= RamBase && length <= RamSize && address - RamBase <= RamSize - length;
		}

		private byte[] ReadMemory(uint address, uint length)
		{
			byte[] data = new byte[length];
			if (InFlash(address, length))
			{
				Array.Copy(m_flash, address - FlashBase, data, 0, length);
				return data;
			}
			if (!InRam(address, length)) throw new InvalidOperationException("address out of range");
			for (uint i = 0; i < length; i++)
			{
				uint offset = address - RamBase + i;
				byte[] page;
				if (m_ramPages.TryGetValue(offset / RamPageSize, out page)) data[i] = page[offset % RamPageSize];
			}
			return data;
		}

		private void WriteRam(uint address, byte[] data, int index, int length)
		{
			if (!InRam(address, (uint)length)) throw new InvalidOperationException("RAM address out of range");
			for (int i = 0; i < length; i++)
			{
				uint offset = address - RamBase + (uint)i;
				byte[] page;
				if (!m_ramPages.TryGetValue(offset / RamPageSize, out page))
					m_ramPages[offset / RamPageSize] = page = new byte[RamPageSize];
				page[offset % RamPageSize] = data[index + i];
			}
		}

		// ---- the shell ----

		private void Run()
		{
			while (true)
			{
				IPEndPoint from = null;
				byte[] request;
				try
				{
					request = m_shared.Udp.Receive(ref from);
				}
				catch (SocketException)
				{
					continue;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				if (request.Length < 10) continue;
				string name = Encoding.ASCII.GetString(request, 0, 2);
				long uid = 0;
				for (int i = 0; i < 6; i++) uid += (long)request[2 + i] << (8 * i);
				int length = (request[8] << 8) + request[9];
				if (request.Length < 10 + length) continue;
				ShellServer server;
				lock (s_shared) server = m_shared.Servers.Find(s => s.m_uniqueID == uid || (uid == 0 && name == "ID" && s == (m_shared.Booting ?? m_shared.Servers[0])));
				if (server == null) continue;
				byte[] data = new byte[length];
				Array.Copy(request, 10, data, 0, length);

				byte[] reply;
				try
				{
					lock (server.m_lock)
						reply = server.Packet(name, server.Execute(name, data));
				}
				catch (Exception e)
				{
					reply = Packet("BD", Encoding.ASCII.GetBytes(e.Message));
				}
				try
				{
					m_shared.Udp.Send(reply, reply.Length, from);
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (SocketException)
				{
				}
			}
		}

		private byte[] Packet(string name, byte[] data)
		{
			byte[] packet = new byte[10 + data.Length];
			packet[0] = (byte)name[0];
			packet[1] = (byte)name[1];
			for (int i = 0; i < 6; i++) packet[2 + i] = (byte)(m_uniqueID >> (8 * i));
			packet[8] = (byte)(data.Length >> 8);
			packet[9] = (byte)data.Length;
			data.CopyTo(packet, 10);
			return packet;
		}

		private byte[] Execute(string name, byte[] data)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			switch (name)
			{
				case "ID":
					return Identity();
				case "FT":
					return FlashTable();
				case "MR":
				{
					uint address = r.ReadUInt32(), length = r.ReadUInt32();
					if (length > MaxChunkLength) throw new InvalidOperationException("read too long");
					byte[] reply = new byte[4 + length];
					Array.Copy(data, reply, 4);
					ReadMemory(address, length).CopyTo(reply, 4);
					return reply;
				}
				case "MW":
				{
					uint address = r.ReadUInt32();
					WriteRam(address, data, 4, data.Length - 4);
					return Echo(data);
				}
				case "FP":
				{
					uint flashAddress = r.ReadUInt32(), flashLength = r.ReadUInt32(), ramAddress = r.ReadUInt32(), dataLength = r.ReadUInt32();
					if (!InFlash(flashAddress, flashLength) || dataLength > flashLength) throw new InvalidOperationException("flash range invalid");
					byte[] image = ReadMemory(ramAddress, dataLength);
					for (uint i = 0; i < flashLength; i++) m_flash[flashAddress - FlashBase + i] = 0xFF;
					image.CopyTo(m_flash, flashAddress - FlashBase);
					return Echo(data);
				}
				case "RF":
				{
					uint framAddress = r.ReadUInt32(), length = r.ReadUInt32(), ramAddress = r.ReadUInt32();
					if (length > m_fram.Length || framAddress > m_fram.Length - length) throw new InvalidOperationException("FRAM range invalid");
					WriteRam(ramAddress, m_fram, (int)framAddress, (int)length);
					return Echo(data);
				}
				case "WF":
				{
					uint framAddress = r.ReadUInt32(), length = r.ReadUInt32(), ramAddress = r.ReadUInt32();
					if (length > m_fram.Length || framAddress > m_fram.Length - length) throw new InvalidOperationException("FRAM range invalid");
					ReadMemory(ramAddress, length).CopyTo(m_fram, framAddress);
					return Echo(data);
				}
				case "RS":
					return new byte[0];
				default:
					throw new InvalidOperationException("unknown command " + name);
			}
		}

		private static byte[] Echo(byte[] data)
		{
			byte[] reply = new byte[4];
			Array.Copy(data, reply, 4);
			return reply;
		}
	}
}
