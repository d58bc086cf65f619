// Stands in for an SBOX-M camera (not a rebuilt device): what it does with each telegram on the data
// port, its recorder and the files it serves. Replies: to "-C"/"-D" exactly two bytes (00 00 OK,
// 11 11 wrong password); to "-U" a telegram of the same name (Base DeviceManager_Communicator_TCPIP.cs,
// device plug-ins' Device_Device.cs).

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace SboxDevice
{
	public sealed partial class SboxDeviceStandIn
	{
		private int m_recordMode = ModeInactive, m_recordStatus = StatusReadyNoData;
		private readonly List<CameraFrame> m_recorded = new List<CameraFrame>();
		private bool m_recordStreamed, m_abortRecord, m_triggered;
		private Thread m_recordThread;

		/// <summary>Answers one telegram from the data port.</summary>
		private byte[] Handle(byte[] t)
		{
			string name = Telegram.Name(t);
			Seen(name);
			byte[] p = Telegram.Payload(t);
			BinaryReader r = new BinaryReader(new MemoryStream(p));
			try
			{
				switch (name)
				{
					case "-CSYNCRO": return Ok;
					case "-CLOGIN_":
					{
						string sent = Encoding.ASCII.GetString(r.ReadBytes(r.ReadInt32()));
						lock (m_lock) { m_loggedIn = sent == m_passwordHash; return m_loggedIn ? Ok : WrongPassword; }
					}
					case "-CLOGOUT": lock (m_lock) { m_loggedIn = false; m_liveOn = false; } return Ok;
					case "-CPASSWD":
					{
						string current = Encoding.ASCII.GetString(r.ReadBytes((int)r.ReadUInt32()));
						string next = Encoding.ASCII.GetString(r.ReadBytes((int)r.ReadUInt32()));
						lock (m_lock)
						{
							if (current != m_passwordHash) return WrongPassword;
							if (!next.StartsWith("$1$")) return Refused;
							m_passwordHash = next;
							return Ok;
						}
					}
					case "-CRESET_": r.ReadInt32(); Reboot(r.ReadInt32()); return Ok;
					case "-CSETIME":
					{
						DateTime time = ReadTime(r);
						lock (m_lock) m_clockOffset = time - DateTime.Now;
						return Ok;
					}
					case "-USTATUS": return Telegram.Build(name, StatusPayload());
					case "-UNETDAT": lock (m_lock) return Telegram.Build(name, NetBlock());
					case "-DNETDAT": return StoreNetBlock(p) ? Ok : Refused;
					case "-UAPPDAT": lock (m_lock) return Telegram.Build(name, AppBlock());
					case "-DAPPDAT":
						if (p.Length < 200) return Refused;
						lock (m_lock) { m_networkID = r.ReadUInt64(); m_networkName = Text(r.ReadBytes(64)); m_deviceName = Text(r.ReadBytes(128)); }
						return Ok;
					case "-UPARAM_": lock (m_lock) return Telegram.Build(name, CameraParameter.Write(m_params, CameraParameter.CountFor(ApplicationVersion)));
					case "-DPARAM_":
						lock (m_lock)
							foreach (KeyValuePair<ushort, long> v in CameraParameter.Read(p))
							{
								CameraParameter def = CameraParameter.List.FirstOrDefault(x => x.ID == v.Key);
								if (def != null && !def.ReadOnly) m_params[v.Key] = v.Value;
							}
						return Ok;
					case "-CLIVEON": lock (m_lock) m_liveOn = true; return Ok;
					case "-CLIVEOF": lock (m_lock) m_liveOn = false; return Ok;
					case "-CAUTOIN":
						if (p.Length < 52) return Refused;
						return InitializeRecord(r.ReadInt32(), ReadTime(r)) ? Ok : Refused;
					case "-CAUTOON": return StartRecord() ? Ok : Refused;
					case "-CAUTOOF": StopRecord(); return Ok;
					case "-UAUTOST": return Telegram.Build(name, RecordStatusPayload());
					case "-UAUTODT": return Telegram.Build(name, RecordData());
					case "-CLEDTST": lock (m_lock) m_ledTests++; return Ok;
					case "-CCALIBR":
						if (r.ReadInt32() == 0) Calibrate();		// 1 starts, 0 ends the calibration
						return Ok;
					case "-UFILE__": return FileRequest(name, r);
					case "-DFILE__": return FileReceived(t);
				}
			}
			catch (EndOfStreamException) { }
			catch (ArgumentException) { }
			return Refused;
		}

		private static DateTime ReadTime(BinaryReader r)
		{
			int us = r.ReadInt32(), s = r.ReadInt32(), min = r.ReadInt32(), h = r.ReadInt32(), day = r.ReadInt32(), month = r.ReadInt32(), year = r.ReadInt32();
			return new DateTime(year, month, day, h, min, s).AddTicks(us * 10L);
		}

		private static string Text(byte[] b) { int n = Array.IndexOf(b, (byte)0); return Encoding.ASCII.GetString(b, 0, n < 0 ? b.Length : n); }

		private static void Put(byte[] block, int offset, string text, int length)
		{
			for (int i = 0; i < length; i++) block[offset + i] = i < text.Length ? (byte)text[i] : (byte)0;
		}

		private static byte[] StatusPayload()
		{
			byte[] b = new byte[8];		// i32 status 0 = OK, i32 error code 0
			return b;
		}

		#region network block (NETDAT / NETINF), APPDAT
		/// <summary>
		/// 446 bytes: 2 static IPv4, 6 unique ID, 12 MAC, 18 i32 address settings, 22 IPv4, 26 IPv6, 42 i32 data
		/// port, 46 i32 message port, 50 mask, 70 gateway (4 + 16 each), 90 i32 TTL, 94 status (0 = connectable),
		/// 98 company name (64), 162 hardware version (8), 170 u32 application type, 174 application name (64),
		/// 238 u32 version (b3.b2.b1.b0), 242 u32 required assembly version (0 = none), 246 u64 network ID,
		/// 254 network name (64), 318 device name (128). (Base DeviceManager_DataPackage_NetInf.cs.)
		/// </summary>
		private byte[] NetBlock()
		{
			byte[] b = new byte[446];
			BinaryWriter w = new BinaryWriter(new MemoryStream(b));
			if (m_addressSettings == 0) Array.Copy(m_address.GetAddressBytes(), 0, b, 2, 4);
			Array.Copy(UniqueIDBytes(), 0, b, 6, 6);
			Array.Copy(UniqueIDBytes(), 0, b, 12, 6);
			w.Seek(18, SeekOrigin.Begin); w.Write(m_addressSettings);
			w.Write(m_address.GetAddressBytes());
			w.Seek(42, SeekOrigin.Begin); w.Write(m_dataPort); w.Write(m_messagePort);
			w.Write(m_mask.GetAddressBytes());
			w.Seek(70, SeekOrigin.Begin); w.Write(m_gateway.GetAddressBytes());
			w.Seek(90, SeekOrigin.Begin); w.Write(m_searchTTL);
			Put(b, 98, "SBOX-M", 64);
			Put(b, 162, m_options.HardwareVersion, 8);
			w.Seek(170, SeekOrigin.Begin); w.Write(ApplicationTypeID);
			Put(b, 174, "SBOX-M", 64);
			Version v = ApplicationVersion;
			w.Seek(238, SeekOrigin.Begin);
			w.Write((uint)((Math.Min(255, v.Major) << 24) | (Math.Min(255, v.Minor) << 16) | (Math.Min(255, Math.Max(0, v.Build)) << 8) | Math.Min(255, Math.Max(0, v.Revision))));
			w.Write((uint)0);
			w.Write(m_networkID);
			Put(b, 254, m_networkName, 64);
			Put(b, 318, m_deviceName, 128);
			return b;
		}

		/// <summary>Takes a written block: settings, address (static one under manual settings), ports, mask, gateway,
		/// TTL, network ID and name, device name. IDs, versions and names of the hardware stay. The address must
		/// stay in 127.0.0.0/8 and the ports must differ; a reboot puts them in use.</summary>
		private bool StoreNetBlock(byte[] b)
		{
			if (b.Length < 446) return false;
			int settings = BitConverter.ToInt32(b, 18);
			byte[] fixedAddress = b.Skip(2).Take(4).ToArray();
			IPAddress address = new IPAddress(settings == 0 && fixedAddress.Any(x => x != 0) ? fixedAddress : b.Skip(22).Take(4).ToArray());
			int dataPort = BitConverter.ToInt32(b, 42), messagePort = BitConverter.ToInt32(b, 46);
			if ((settings != 0 && settings != 1) || !IsLoopbackV4(address) || dataPort <= 0 || dataPort > 65535 || messagePort <= 0 || messagePort > 65535 || dataPort == messagePort)
				return false;
			lock (m_lock)
			{
				m_addressSettings = settings; m_address = address; m_dataPort = dataPort; m_messagePort = messagePort;
				m_mask = new IPAddress(b.Skip(50).Take(4).ToArray());
				m_gateway = new IPAddress(b.Skip(70).Take(4).ToArray());
				m_searchTTL = BitConverter.ToInt32(b, 90);
				m_networkID = BitConverter.ToUInt64(b, 246);
				m_networkName = Text(b.Skip(254).Take(64).ToArray());
				m_deviceName = Text(b.Skip(318).Take(128).ToArray());
			}
			return true;
		}

		/// <summary>200 bytes: u64 network ID, network name (64), device name (128).</summary>
		private byte[] AppBlock()
		{
			byte[] b = new byte[200];
			BitConverter.GetBytes(m_networkID).CopyTo(b, 0);
			Put(b, 8, m_networkName, 64);
			Put(b, 72, m_deviceName, 128);
			return b;
		}
		#endregion

		#region camera and recorder
		/// <summary>Frame interval from FrameRate per FrameRateUnit (second, minute, hour, day, week, 30 days, 365 days).</summary>
		private TimeSpan FrameInterval()
		{
			double[] unitSeconds = { 1, 60, 3600, 86400, 7 * 86400, 30 * 86400, 365 * 86400 };
			lock (m_lock)
			{
				long rate = Math.Max(1, m_params[0x2304]);
				long unit = Math.Max(0, Math.Min(6, m_params[0x2307]));
				return TimeSpan.FromSeconds(unitSeconds[unit] / rate);
			}
		}

		/// <summary>Takes one image with the current parameters (frame size, quality 50 + 10 × ImageQuality) and
		/// the IO entries trigger input (digital) and exposure time (analog).</summary>
		private CameraFrame TakeFrame(DateTime time, TimeSpan timeToTrigger)
		{
			string name; long counter; int width, height, quality, brightness; long exposure, triggered;
			lock (m_lock)
			{
				name = m_deviceName;
				counter = m_frameCounter++;
				bool auto = m_params[0x2216] != 0;
				width = (int)Math.Max(16, auto ? m_params[0x220A] : m_params[0x2208]);
				height = (int)Math.Max(16, auto ? m_params[0x220D] : m_params[0x220B]);
				quality = (int)(50 + 10 * Math.Max(0, Math.Min(4, m_params[0x220E])));
				exposure = m_params[0x2301];
				brightness = (int)(exposure * m_params[0x2308] / 30);
				triggered = m_recordStatus == StatusRecording ? 1 : 0;
			}
			CameraFrame f = CameraFrame.Take(name, counter, time, width, height, quality, brightness);
			f.Duration = FrameInterval();
			f.TimeToTrigger = timeToTrigger;
			f.IoIDs = new ushort[] { 0x2501, 0x2301 };
			f.IoTypes = new byte[] { 0, 1 };
			f.IoValues = new long[] { triggered, exposure };
			return f;
		}

		/// <summary>AUTOIN: -1 ends record mode; 0 auto (waits for the trigger), 1 immediate, 2 live (frames also
		/// pushed as -MAUTODT). Clears the record memory and sets the clock.</summary>
		private bool InitializeRecord(int mode, DateTime time)
		{
			if (mode < ModeInactive || mode > 2) return false;
			AbortRecording();
			lock (m_lock)
			{
				m_clockOffset = time - DateTime.Now;
				if (mode == ModeInactive) { m_recordMode = ModeInactive; m_recordStatus = ReadyStatus; }
				else { m_recorded.Clear(); m_recordStreamed = false; m_recordMode = mode; m_recordStatus = StatusInitializing; }
			}
			PushRecordStatus();
			if (mode != ModeInactive) { lock (m_lock) m_recordStatus = StatusInitialized; PushRecordStatus(); }
			return true;
		}

		/// <summary>Idle status: data available while the last recording has frames not yet streamed (call under m_lock).</summary>
		private int ReadyStatus { get { return m_recorded.Count > 0 && !m_recordStreamed ? StatusReadyData : StatusReadyNoData; } }

		private bool StartRecord()
		{
			lock (m_lock)
			{
				if (m_recordStatus != StatusInitialized || m_recordThread != null) return false;
				m_abortRecord = false; m_triggered = false;
				m_recordThread = StartThread(RecordLoop, "recorder");
			}
			return true;
		}

		/// <summary>Trigger input for auto record mode (the stand-in also triggers itself AutoTriggerMs after AUTOON).</summary>
		public void Trigger() { lock (m_lock) m_triggered = true; }

		/// <summary>AUTOOF: ends a recording now; with nothing recording it leaves record mode.</summary>
		private void StopRecord()
		{
			Thread t;
			lock (m_lock) { m_abortRecord = true; t = m_recordThread; }
			if (t != null) t.Join(5000);
			bool changed;
			lock (m_lock)
			{
				changed = m_recordMode != ModeInactive;
				m_recordMode = ModeInactive;
				m_recordStatus = ReadyStatus;
			}
			if (changed) PushRecordStatus();
		}

		private void AbortRecording()
		{
			Thread t;
			lock (m_lock) { m_abortRecord = true; t = m_recordThread; }
			if (t != null && t != Thread.CurrentThread) t.Join(5000);
		}

		/// <summary>Records RecordDuration ms of frames (at least one), with RecordDurationType 0 ("Maximale Länge")
		/// until AUTOOF or until the record memory is full, starting at the trigger shifted by the trigger
		/// delay (before it for PreStart, after it for PostEnd). Slow frame rates are taken faster than real time
		/// (at most 100 ms apart); the frames keep their computed times. Then Recorded, Stopping, Stopped, Ready.</summary>
		private void RecordLoop()
		{
			try
			{
				int mode;
				lock (m_lock) { mode = m_recordMode; m_recordStatus = mode == 0 ? StatusWaiting : StatusRecording; }
				PushRecordStatus();
				if (mode == 0)
				{
					DateTime armed = DateTime.Now;
					while (true)
					{
						lock (m_lock) if (m_abortRecord || m_triggered) break;
						if (m_options.AutoTriggerMs >= 0 && (DateTime.Now - armed).TotalMilliseconds >= m_options.AutoTriggerMs) break;
						if (m_stop.WaitOne(20)) return;
					}
					bool aborted;
					lock (m_lock) aborted = m_abortRecord;
					if (!aborted)
					{
						lock (m_lock) m_recordStatus = StatusWaited;
						PushRecordStatus();
						lock (m_lock) m_recordStatus = StatusRecording;
						PushRecordStatus();
					}
				}
				TimeSpan interval = FrameInterval();
				DateTime trigger = DeviceNow();
				long durationType, duration, delay, prePost;
				lock (m_lock) { durationType = m_params[0x2406]; duration = m_params[0x2407]; delay = m_params[0x2402]; prePost = m_params[0x2401]; }
				DateTime first = trigger.AddMilliseconds(prePost == 1 ? -delay : delay);
				long count = durationType == 0 ? long.MaxValue : Math.Max(1, (long)(duration / Math.Max(1, interval.TotalMilliseconds)));
				long bytes = 0;
				for (long i = 0; i < count; i++)
				{
					lock (m_lock) if (m_abortRecord) break;
					DateTime time = first + TimeSpan.FromTicks(interval.Ticks * i);
					CameraFrame f = TakeFrame(time, time - trigger);
					bytes += f.Jpeg.Length + 56 + 24;
					if (bytes > RecordMemory) break;
					lock (m_lock) { m_recorded.Add(f); if (mode == 2) m_recordStreamed = true; }
					if (mode == 2) Push(Telegram.Build("-MAUTODT", f.Record()), false);
					if (m_stop.WaitOne((int)Math.Max(5, Math.Min(100, interval.TotalMilliseconds)))) return;
				}
				foreach (int status in new[] { StatusRecorded, StatusStopping, StatusStopped })
				{
					lock (m_lock) m_recordStatus = status;
					PushRecordStatus();
				}
				lock (m_lock) { m_recordMode = ModeInactive; m_recordStatus = ReadyStatus; }
				PushRecordStatus();
			}
			finally
			{
				lock (m_lock) m_recordThread = null;
			}
		}

		/// <summary>AUTODT: the frames of the last recording, except those already streamed in live record mode.</summary>
		private byte[] RecordData()
		{
			CameraFrame[] frames;
			lock (m_lock) frames = m_recordStreamed ? new CameraFrame[0] : m_recorded.ToArray();
			return Telegram.Concat(frames.Select(f => f.Record()).ToArray());
		}

		/// <summary>AUTOST: i32 mode, i32 status, i32 memory used, i32 memory free (bytes), i64 maximum, used and
		/// available record duration (ms); the maximum is the record memory over the calibrated frame size.</summary>
		private byte[] RecordStatusPayload()
		{
			if (FrameBytes() == 0) Calibrate();
			double intervalMs = FrameInterval().TotalMilliseconds;
			lock (m_lock)
			{
				long used = m_recorded.Sum(f => (long)f.Jpeg.Length + 56 + 24);
				long max = (long)(RecordMemory / Math.Max(1, m_frameBytes) * intervalMs);
				long usedMs = (long)(m_recorded.Count * intervalMs);
				MemoryStream ms = new MemoryStream();
				BinaryWriter w = new BinaryWriter(ms);
				w.Write(m_recordMode); w.Write(m_recordStatus);
				w.Write((int)used); w.Write((int)(RecordMemory - used));
				w.Write(max); w.Write(usedMs); w.Write(Math.Max(0, max - usedMs));
				return ms.ToArray();
			}
		}

		private long FrameBytes() { lock (m_lock) return m_frameBytes; }

		/// <summary>Measures the size of one frame with the current parameters (CALIBR 1 then 0).</summary>
		private void Calibrate()
		{
			CameraFrame f = TakeFrame(DeviceNow(), TimeSpan.Zero);
			lock (m_lock) m_frameBytes = f.Record().Length;
		}

		private void PushRecordStatus() { Push(Telegram.Build("-MAUTOST", RecordStatusPayload()), false); }
		#endregion

		#region files
		private string LoginScript { get { return ScriptPrefix + "LoginScript.xml"; } }
		private string LogoutScript { get { return ScriptPrefix + "LogoutScript.xml"; } }
		private string TranslationTableName { get { return PlugInAssemblyName + ".TranslationTable.xml"; } }

		/// <summary>XMLOperationScript (Base XMLOperationScript.cs): StartAssembly names the device plug-in; the login
		/// script uploads the plug-in's translation table into the family folder if it is missing there, the logout
		/// script uploads the device's log into the project folder.</summary>
		private string Script(bool login)
		{
			string transfer = "";
			if (m_options.ScriptFiles)
			{
				string file = login ? TranslationTableName : LogFileName;
				transfer = "<FileTransfer TransferType=\"1\">"
					+ "<LocalFile FilePathType=\"" + (login ? 1 : 2) + "\" FilePath=\"" + file + "\" FileFlag=\"" + (login ? 1 : 2) + "\" FileOperation=\"0\" />"
					+ "<DeviceFile FilePathType=\"1\" FilePath=\"" + file + "\" FileFlag=\"0\" FileOperation=\"0\" />"
					+ "</FileTransfer>";
			}
			return "<?xml version=\"1.0\" encoding=\"us-ascii\"?>\r\n<XMLOperationScript StartAssembly=\"" + PlugInAssemblyName + "\"><OperationScript>" + transfer + "</OperationScript></XMLOperationScript>\r\n";
		}

		private byte[] FileContent(string name)
		{
			if (name == LoginScript) return Encoding.ASCII.GetBytes(Script(true));
			if (name == LogoutScript) return Encoding.ASCII.GetBytes(Script(false));
			if (name == TranslationTableName)
				return Encoding.ASCII.GetBytes("<?xml version=\"1.0\" encoding=\"us-ascii\"?>\r\n<TranslationTable xmlns=\"http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation\" />\r\n");
			lock (m_lock)
			{
				if (name == LogFileName) return Encoding.ASCII.GetBytes(m_log.ToString());
				byte[] data;
				return m_files.TryGetValue(name, out data) ? data : null;
			}
		}

		/// <summary>-UFILE__: i32 path type, flag, operation, name length, name, i32 0; reply: the same four ints and
		/// name, then i32 data length and the data (Base DeviceManager_DataPackage_File).</summary>
		private byte[] FileRequest(string name, BinaryReader r)
		{
			int pathType = r.ReadInt32(), flag = r.ReadInt32(), operation = r.ReadInt32();
			byte[] fileName = r.ReadBytes(r.ReadInt32());
			byte[] data = FileContent(Text(fileName));
			if (data == null) return Refused;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(pathType); w.Write(flag); w.Write(operation);
			w.Write(fileName.Length); w.Write(fileName);
			w.Write(data.Length); w.Write(data);
			return Telegram.Build(name, ms.ToArray());
		}

		/// <summary>-DFILE__ (length field = whole telegram): u32 path type, flag, operation, name length, name, u32
		/// data length, data. The file is kept under its name and served back.</summary>
		private byte[] FileReceived(byte[] t)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(t, Telegram.HeaderLength, t.Length - Telegram.HeaderLength));
			r.ReadUInt32(); r.ReadUInt32(); r.ReadUInt32();
			string fileName = Text(r.ReadBytes((int)r.ReadUInt32()));
			byte[] data = r.ReadBytes((int)r.ReadUInt32());
			if (fileName.Length == 0) return Refused;
			lock (m_lock) m_files[fileName] = data;
			return Ok;
		}
		#endregion
	}
}
