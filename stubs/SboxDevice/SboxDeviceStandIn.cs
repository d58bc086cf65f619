// Stands in for an SBOX-M camera on the network (not a rebuilt device). It listens on 127.0.0.x
// only: the data port (HTTP-framed telegrams), the message port (messages it pushes), UDP discovery
// and targeted commands, and, when ShellServer.cs is built in, the boot-loader shell. Every answer is
// computed from its state and from what it was sent. Several instances (different 127.0.0.x
// addresses) give several devices; instances in one process that name the same discovery endpoint
// share one UDP socket, so one search finds them all, and one shell endpoint (discovery address, shell port).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SboxDevice
{
	public sealed class SboxDeviceOptions
	{
		public IPAddress Address = IPAddress.Parse("127.0.0.2");
		/// <summary>0 = a free port, read back from the stand-in after Start.</summary>
		public int DataPort = 10000;
		public int MessagePort = 10001;
		/// <summary>Where discovery and targeted UDP arrive; null = Address. The plug-in's discovery settings point here.</summary>
		public IPAddress DiscoveryAddress;
		public int DiscoveryPort = 10002;
		/// <summary>UDP port of the boot-loader shell on the discovery address; 0 = no shell.</summary>
		public int ShellPort = 10003;
		public long UniqueID = 0x000EF0010001;
		public string DeviceName = "SBOX-M";
		public string HardwareVersion = "1.0";
		/// <summary>Application (firmware) version; major.minor select the device plug-in the login script names (1.2 → ...Device.IC.V0102).</summary>
		public Version ApplicationVersion = new Version(1, 2, 0, 0);
		public string Password = "sbox";
		/// <summary>Login/logout scripts transfer files (translation table to the family folder, device log to the project folder).</summary>
		public bool ScriptFiles = true;
		/// <summary>Auto record mode: the trigger comes this many ms after AUTOON (negative: only through Trigger()).</summary>
		public int AutoTriggerMs = 500;

		/// <summary>"V0101" or "1.1" (or "1.1.0.0").</summary>
		public static Version ParseVersion(string text)
		{
			if (text.StartsWith("V", StringComparison.OrdinalIgnoreCase) && text.Length == 5)
				return new Version(int.Parse(text.Substring(1, 2)), int.Parse(text.Substring(3, 2)), 0, 0);
			Version v = Version.Parse(text);
			return new Version(v.Major, v.Minor, Math.Max(0, v.Build), Math.Max(0, v.Revision));
		}
	}

	public sealed partial class SboxDeviceStandIn : IDisposable
	{
		// Record states (the numbers of eDevice_RecordStatus_V0101) and modes as AUTOST carries them.
		public const int StatusReadyNoData = 1, StatusReadyData = 2, StatusInitializing = 3, StatusInitialized = 4, StatusWaiting = 5,
			StatusWaited = 6, StatusRecording = 7, StatusRecorded = 8, StatusStopping = 9, StatusStopped = 10;
		public const int ModeInactive = -1;
		public const uint ApplicationTypeID = 1;
		/// <summary>Record memory; the code knows no size, so a stand-in figure: the 64 MB RAM of ShellServer.cs.</summary>
		private const long RecordMemory = 64L * 1024 * 1024;
		private static readonly byte[] Ok = { 0x00, 0x00 }, WrongPassword = { 0x11, 0x11 };
		/// <summary>The stand-in's answer to what it cannot take (malformed, unknown, not initialized); the code only needs it to be non-zero.</summary>
		private static readonly byte[] Refused = { 0x44, 0x44 };
		private const string ScriptPrefix = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.";
		private const string LogFileName = "SBOX-M.log";

		private readonly SboxDeviceOptions m_options;
		private readonly object m_lock = new object();
		private readonly ManualResetEvent m_stop = new ManualResetEvent(false);

		// configured network (NETDAT/NETINF report it; a reboot makes it the running one)
		private IPAddress m_address, m_mask = IPAddress.Parse("255.0.0.0"), m_gateway = IPAddress.Parse("127.0.0.1");
		private int m_dataPort, m_messagePort, m_addressSettings, m_searchTTL = 32;
		// running network
		private IPAddress m_runAddress;
		private int m_runDataPort, m_runMessagePort;

		private string m_deviceName, m_networkName = "", m_passwordHash;
		private ulong m_networkID;
		private readonly Dictionary<ushort, long> m_params = new Dictionary<ushort, long>();
		private readonly Dictionary<string, byte[]> m_files = new Dictionary<string, byte[]>();
		private readonly List<string> m_commands = new List<string>();
		private readonly StringBuilder m_log = new StringBuilder();
		private bool m_liveOn, m_loggedIn;
		private int m_ledTests, m_reboots, m_liveFramesSent;
		private long m_frameCounter, m_lastLiveCounter = -1, m_frameBytes;
		private TimeSpan m_clockOffset;

		private TcpListener m_dataListener, m_messageListener;
		private readonly List<TcpClient> m_connections = new List<TcpClient>();
		private readonly List<MessageClient> m_messageClients = new List<MessageClient>();
		private DiscoveryHub m_hub;
		private Thread m_liveThread, m_tickThread;
#if SHELL_SERVER
		private ShellServer m_shell;
#endif

		public SboxDeviceStandIn(SboxDeviceOptions options)
		{
			m_options = options ?? new SboxDeviceOptions();
			if (!IsLoopbackV4(m_options.Address)) throw new ArgumentException("The device stand-in listens on 127.0.0.x only.");
			m_address = m_runAddress = m_options.Address;
			m_dataPort = m_runDataPort = m_options.DataPort;
			m_messagePort = m_runMessagePort = m_options.MessagePort;
			m_deviceName = m_options.DeviceName;
			m_passwordHash = Md5Crypt.Crypt(m_options.Password);
			foreach (CameraParameter p in CameraParameter.List) m_params[p.ID] = p.Default;
		}

		public SboxDeviceOptions Options { get { return m_options; } }

		public void Start()
		{
#if SHELL_SERVER
			if (m_options.ShellPort > 0)
			{
				m_shell = new ShellServer(m_options.Address, m_options.ShellPort, m_options.UniqueID, m_options.DeviceName, m_options.HardwareVersion, ApplicationTypeID, m_options.ApplicationVersion, m_options.DiscoveryAddress);
				m_shell.Start();
			}
#endif
			StartListeners();
			IPAddress discovery = m_options.DiscoveryAddress ?? m_options.Address;
			if (!IsLoopbackV4(discovery)) throw new ArgumentException("Discovery address must be 127.0.0.x.");
			m_hub = DiscoveryHub.Join(new IPEndPoint(discovery, m_options.DiscoveryPort), this);
			m_liveThread = StartThread(LiveLoop, "live");
			m_tickThread = StartThread(TickLoop, "tick");
			Log("started on " + m_runAddress + " data " + m_runDataPort + " message " + m_runMessagePort + " discovery " + m_hub.EndPoint);
		}

		public void Dispose()
		{
			if (m_stop.WaitOne(0)) return;
			m_stop.Set();
			AbortRecording();
			if (m_hub != null) m_hub.Leave(this);
			StopListeners();
			foreach (Thread t in new[] { m_liveThread, m_tickThread, m_recordThread }) if (t != null) t.Join(2000);
#if SHELL_SERVER
			if (m_shell != null) m_shell.Dispose();
#endif
		}

		#region state for tests and the console
		public IPAddress Address { get { lock (m_lock) return m_runAddress; } }
		public int DataPort { get { lock (m_lock) return m_runDataPort; } }
		public int MessagePort { get { lock (m_lock) return m_runMessagePort; } }
		public IPEndPoint DiscoveryEndPoint { get { return m_hub.EndPoint; } }
		public string DeviceName { get { lock (m_lock) return m_deviceName; } }
		public string NetworkName { get { lock (m_lock) return m_networkName; } }
		public ulong NetworkID { get { lock (m_lock) return m_networkID; } }
		/// <summary>The stored password as md5-crypt ("$1$$…").</summary>
		public string PasswordHash { get { lock (m_lock) return m_passwordHash; } }
		public bool CheckPassword(string password) { return Md5Crypt.Crypt(password) == PasswordHash; }
		/// <summary>The 446-byte network block the device reports (NETDAT / -UNETINF).</summary>
		public byte[] NetworkBlock { get { lock (m_lock) return NetBlock(); } }
		public long GetParameter(ushort id) { lock (m_lock) return m_params[id]; }
		public IDictionary<string, byte[]> FilesReceived { get { lock (m_lock) return new Dictionary<string, byte[]>(m_files); } }
		/// <summary>Names of the telegrams received on the data port and by UDP, in order ("-CSYNCRO", "-UPARAM_", …).</summary>
		public IList<string> CommandsSeen { get { lock (m_lock) return m_commands.ToArray(); } }
		public bool LoggedIn { get { lock (m_lock) return m_loggedIn; } }
		public bool LiveOn { get { lock (m_lock) return m_liveOn; } }
		public int LiveFramesSent { get { lock (m_lock) return m_liveFramesSent; } }
		public long LastLiveFrameCounter { get { lock (m_lock) return m_lastLiveCounter; } }
		public int RecordMode { get { lock (m_lock) return m_recordMode; } }
		public int RecordStatus { get { lock (m_lock) return m_recordStatus; } }
		public int RecordedFrameCount { get { lock (m_lock) return m_recorded.Count; } }
		public int LedTestCount { get { lock (m_lock) return m_ledTests; } }
		public int RebootCount { get { lock (m_lock) return m_reboots; } }
		public int MessageConnectionCount { get { lock (m_lock) return m_messageClients.Count; } }
		public Version ApplicationVersion
		{
			get
			{
#if SHELL_SERVER
				if (m_shell != null) return m_shell.ApplicationVersion;
#endif
				return m_options.ApplicationVersion;
			}
		}
		/// <summary>The device plug-in the login script names: ...Device.IC.V{major:00}{minor:00}.</summary>
		public string PlugInAssemblyName { get { Version v = ApplicationVersion; return ScriptPrefix + "IC.V" + v.Major.ToString("00") + v.Minor.ToString("00"); } }
		#endregion

		#region network listeners
		private void StartListeners()
		{
			lock (m_lock)
			{
				m_dataListener = new TcpListener(m_runAddress, m_runDataPort);
				m_dataListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				m_dataListener.Start();
				m_runDataPort = ((IPEndPoint)m_dataListener.LocalEndpoint).Port;
				m_messageListener = new TcpListener(m_runAddress, m_runMessagePort);
				m_messageListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				m_messageListener.Start();
				m_runMessagePort = ((IPEndPoint)m_messageListener.LocalEndpoint).Port;
				if (m_dataPort == 0) m_dataPort = m_runDataPort;
				if (m_messagePort == 0) m_messagePort = m_runMessagePort;
				TcpListener data = m_dataListener, message = m_messageListener;
				StartThread(() => AcceptLoop(data, false), "data accept");
				StartThread(() => AcceptLoop(message, true), "message accept");
			}
		}

		private void StopListeners()
		{
			List<TcpClient> connections; List<MessageClient> messageClients;
			lock (m_lock)
			{
				if (m_dataListener != null) m_dataListener.Stop();
				if (m_messageListener != null) m_messageListener.Stop();
				connections = new List<TcpClient>(m_connections); m_connections.Clear();
				messageClients = new List<MessageClient>(m_messageClients); m_messageClients.Clear();
			}
			foreach (TcpClient c in connections) c.Close();
			foreach (MessageClient c in messageClients) c.Close();
		}

		private void AcceptLoop(TcpListener listener, bool message)
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					if (!IsLoopbackV4(((IPEndPoint)client.Client.RemoteEndPoint).Address)) { client.Close(); continue; }
					client.NoDelay = true;
					if (message)
					{
						MessageClient mc = new MessageClient(client, Forget);
						lock (m_lock) m_messageClients.Add(mc);
						Log("message connection from " + client.Client.RemoteEndPoint);
					}
					else
					{
						lock (m_lock) m_connections.Add(client);
						StartThread(() => DataConnection(client), "data connection");
					}
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private void Forget(MessageClient client) { lock (m_lock) m_messageClients.Remove(client); }

		/// <summary>One data connection: the plug-ins' persistent connection or one HttpWebRequest (V0100, "Connection: close").</summary>
		private void DataConnection(TcpClient client)
		{
			try
			{
				HttpConnection http = new HttpConnection(client.GetStream());
				string head; byte[] body;
				while (http.ReadRequest(out head, out body))
				{
					bool close = "close".Equals(HttpConnection.HeaderValue(head, "Connection"), StringComparison.OrdinalIgnoreCase);
					if (!head.StartsWith("POST /TORNETOR_MA ")) { http.WriteStatus("404 Not Found"); break; }
					http.WriteReply(Handle(body), close);
					if (close) break;
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
			finally
			{
				lock (m_lock) m_connections.Remove(client);
				client.Close();
			}
		}

		/// <summary>Pushes one message telegram to every plug-in connected to the message port.</summary>
		private void Push(byte[] telegram, bool droppable)
		{
			byte[] message = HttpConnection.Message(telegram);
			MessageClient[] clients;
			lock (m_lock) clients = m_messageClients.ToArray();
			foreach (MessageClient c in clients) c.Enqueue(message, droppable);
		}

		/// <summary>false: the device stops answering (its connections drop, its ports close) as if unplugged;
		/// true: it answers again on the same address and ports.</summary>
		public void SetReachable(bool reachable)
		{
			lock (m_lock)
			{
				if (m_reachable == reachable) return;
				m_reachable = reachable;
			}
			if (reachable) StartListeners();
			else StopListeners();
			Log(reachable ? "reachable" : "unreachable");
		}

		private bool m_reachable = true;

		private void Reboot(int delayMs)
		{
			StartThread(() =>
			{
				if (m_stop.WaitOne(Math.Max(200, delayMs))) return;
				AbortRecording();
				StopListeners();
#if SHELL_SERVER
				if (m_shell != null) m_shell.Reset();
#endif
				lock (m_lock)
				{
					m_reboots++; m_liveOn = false; m_loggedIn = false;
					m_runAddress = m_address; m_runDataPort = m_dataPort; m_runMessagePort = m_messagePort;
				}
				if (!m_stop.WaitOne(0) && m_reachable) StartListeners();
				Log("rebooted on " + m_runAddress + " data " + m_runDataPort + " message " + m_runMessagePort);
			}, "reboot");
		}
		#endregion

		#region discovery and targeted UDP (called by the hub)
		/// <summary>Answer to a datagram's payload, or null when it is not for this device.</summary>
		internal byte[] OnDatagram(byte[] uniqueID, byte[] password, byte[] telegram)
		{
			lock (m_lock) if (!m_reachable) return null;
			string name = Telegram.Name(telegram);
			bool mine = uniqueID.SequenceEqual(UniqueIDBytes());
			bool anyone = uniqueID.All(b => b == 0);
			if (name == "-UNETINF" && (mine || anyone))
			{
				Seen(name);
				lock (m_lock) return Telegram.Build("-UNETINF", NetBlock(), Telegram.HeaderData(telegram));
			}
			if (!mine) return null;
			Seen(name);
			bool passwordOk;
			lock (m_lock) passwordOk = Encoding.ASCII.GetString(password) == m_passwordHash;
			if (name == "-DNETINF" || name == "-CREBOOT")
			{
				if (!passwordOk) return WrongPassword;
				if (name == "-DNETINF") return StoreNetBlock(Telegram.Payload(telegram)) ? Ok : Refused;
				Reboot(0);
				return Ok;
			}
			return Refused;
		}
		#endregion

		#region threads: live frames, periodic status
		private void LiveLoop()
		{
			while (!m_stop.WaitOne(Math.Max(200, Math.Min(1000, (int)FrameInterval().TotalMilliseconds))))
			{
				bool send;
				lock (m_lock) send = m_liveOn && m_recordMode == ModeInactive && m_messageClients.Count > 0;
				if (!send) continue;
				CameraFrame f = TakeFrame(DeviceNow(), TimeSpan.Zero);
				Push(Telegram.Build("-MLIVEDT", f.Record()), true);
				lock (m_lock) { m_liveFramesSent++; m_lastLiveCounter = f.Counter; }
			}
		}

		/// <summary>Every second while recording: -MAUTOST; every five seconds: -MSTATUS (the device is fine).</summary>
		private void TickLoop()
		{
			for (int tick = 1; !m_stop.WaitOne(1000); tick++)
			{
				bool recording;
				lock (m_lock) recording = m_recordMode != ModeInactive;
				if (recording) PushRecordStatus();
				if (tick % 5 == 0) Push(Telegram.Build("-MSTATUS", StatusPayload()), false);
			}
		}
		#endregion

		#region helpers
		private static bool IsLoopbackV4(IPAddress a) { return a != null && a.AddressFamily == AddressFamily.InterNetwork && a.GetAddressBytes()[0] == 127; }

		private Thread StartThread(ThreadStart start, string name)
		{
			Thread t = new Thread(start) { IsBackground = true, Name = "SboxDevice " + m_options.DeviceName + " " + name };
			t.Start();
			return t;
		}

		private byte[] UniqueIDBytes()
		{
			byte[] b = new byte[6];
			for (int i = 0; i < 6; i++) b[i] = (byte)(m_options.UniqueID >> (8 * (5 - i)));
			return b;
		}

		private void Seen(string name) { lock (m_lock) m_commands.Add(name); Log(name); }

		private void Log(string text)
		{
			lock (m_lock) m_log.Append(DateTime.Now.ToString("HH:mm:ss.fff")).Append(' ').Append(text).Append("\r\n");
			if (Verbose) Console.WriteLine("[" + m_options.DeviceName + "] " + text);
		}

		/// <summary>Echo of what the device does on the console (the command-line program sets it).</summary>
		public static bool Verbose;

		private DateTime DeviceNow() { lock (m_lock) return DateTime.Now + m_clockOffset; }
		#endregion
	}

	/// <summary>A plug-in connected to the message port; messages go out one write each, in order, by one thread.</summary>
	internal sealed class MessageClient
	{
		private readonly TcpClient m_client;
		private readonly Queue<byte[]> m_queue = new Queue<byte[]>();
		private readonly Action<MessageClient> m_closed;
		private bool m_isClosed;

		public MessageClient(TcpClient client, Action<MessageClient> closed)
		{
			m_client = client; m_closed = closed;
			new Thread(Writer) { IsBackground = true, Name = "SboxDevice message writer" }.Start();
		}

		/// <summary>Droppable messages (live frames) are dropped while two are still waiting, as a camera drops frames.</summary>
		public void Enqueue(byte[] message, bool droppable)
		{
			lock (m_queue)
			{
				if (m_isClosed || (droppable && m_queue.Count >= 2)) return;
				m_queue.Enqueue(message);
				Monitor.Pulse(m_queue);
			}
		}

		public void Close()
		{
			lock (m_queue) { m_isClosed = true; Monitor.Pulse(m_queue); }
			m_client.Close();
		}

		private void Writer()
		{
			try
			{
				NetworkStream s = m_client.GetStream();
				while (true)
				{
					byte[] message;
					lock (m_queue)
					{
						while (m_queue.Count == 0 && !m_isClosed) Monitor.Wait(m_queue);
						if (m_isClosed) return;
						message = m_queue.Dequeue();
					}
					s.Write(message, 0, message.Length);
					s.Flush();
					Thread.Sleep(10);
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (InvalidOperationException) { }
			finally
			{
				lock (m_queue) m_isClosed = true;
				m_client.Close();
				m_closed(this);
			}
		}
	}

	/// <summary>
	/// One UDP socket on a discovery endpoint (127.0.0.x:port) shared by the stand-ins of this process.
	/// Datagrams are "SBOMCAST" u32 length-12, i32 packet ID, u32 segment, u32 segment count, 6-byte unique
	/// ID, u32 password length, password, payload (Base DeviceManager_Communicator_Multicast.cs); each
	/// device answers in the same wrapper with the packet ID echoed and its own unique ID.
	/// </summary>
	internal sealed class DiscoveryHub
	{
		private static readonly Dictionary<string, DiscoveryHub> s_hubs = new Dictionary<string, DiscoveryHub>();
		private readonly UdpClient m_udp;
		private readonly List<SboxDeviceStandIn> m_devices = new List<SboxDeviceStandIn>();
		public readonly IPEndPoint EndPoint;

		private DiscoveryHub(IPEndPoint endPoint)
		{
			m_udp = new UdpClient(endPoint);
			EndPoint = (IPEndPoint)m_udp.Client.LocalEndPoint;
			new Thread(Receive) { IsBackground = true, Name = "SboxDevice discovery " + EndPoint }.Start();
		}

		public static DiscoveryHub Join(IPEndPoint endPoint, SboxDeviceStandIn device)
		{
			lock (s_hubs)
			{
				DiscoveryHub hub;
				if (endPoint.Port == 0 || !s_hubs.TryGetValue(endPoint.ToString(), out hub))
				{
					hub = new DiscoveryHub(endPoint);
					s_hubs[hub.EndPoint.ToString()] = hub;
				}
				lock (hub.m_devices) hub.m_devices.Add(device);
				return hub;
			}
		}

		public void Leave(SboxDeviceStandIn device)
		{
			lock (s_hubs)
			{
				lock (m_devices) m_devices.Remove(device);
				if (m_devices.Count > 0) return;
				s_hubs.Remove(EndPoint.ToString());
				m_udp.Close();
			}
		}

		private void Receive()
		{
			try
			{
				while (true)
				{
					IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
					byte[] d = m_udp.Receive(ref from);
					if (from.Address.GetAddressBytes()[0] != 127 || d.Length <= 34 || Encoding.ASCII.GetString(d, 0, 8) != "SBOMCAST") continue;
					BinaryReader r = new BinaryReader(new MemoryStream(d));
					r.ReadBytes(12);
					int packetID = r.ReadInt32();
					r.ReadUInt32(); r.ReadUInt32();
					byte[] uniqueID = r.ReadBytes(6);
					int passwordLength = r.ReadInt32();
					byte[] password = passwordLength > 0 && passwordLength < d.Length ? r.ReadBytes(passwordLength) : new byte[0];
					byte[] telegram = r.ReadBytes(d.Length - (int)r.BaseStream.Position);
					SboxDeviceStandIn[] devices;
					lock (m_devices) devices = m_devices.ToArray();
					foreach (SboxDeviceStandIn device in devices)
					{
						byte[] answer = device.OnDatagram(uniqueID, password, telegram);
						if (answer == null) continue;
						MemoryStream ms = new MemoryStream();
						BinaryWriter w = new BinaryWriter(ms);
						w.Write(Encoding.ASCII.GetBytes("SBOMCAST"));
						w.Write((uint)(4 + 4 + 4 + 6 + 4 + answer.Length));
						w.Write(packetID); w.Write((uint)0); w.Write((uint)1);
						w.Write(ReplyID(device)); w.Write((uint)0); w.Write(answer);
						byte[] reply = ms.ToArray();
						m_udp.Send(reply, reply.Length, from);
					}
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		}

		private static byte[] ReplyID(SboxDeviceStandIn device)
		{
			byte[] b = new byte[6];
			for (int i = 0; i < 6; i++) b[i] = (byte)(device.Options.UniqueID >> (8 * (5 - i)));
			return b;
		}
	}
}
