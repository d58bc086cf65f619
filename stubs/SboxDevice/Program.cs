// Stands in for SBOX-M cameras on the network (not rebuilt devices): the command-line program that
// starts one or more device stand-ins and runs until Enter or Ctrl+C.

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace SboxDevice
{
	public static class Program
	{
		private const string Usage =
@"SboxDevice [options]   (stands in for SBOX-M cameras on 127.0.0.x)
  --address A          listen address, 127.0.0.x (default 127.0.0.2)
  --data-port P        data port (default 10000; 0 = free port)
  --message-port P     message port (default 10001; 0 = free port)
  --discovery-address A  UDP discovery/targeted and shell address (default: the listen address)
  --discovery-port P   UDP discovery port (default 10002)
  --shell-port P       boot-loader shell UDP port on the discovery address (default 10003; 0 = none)
  --unique-id HEX      6-byte unique ID (default 000EF0010001)
  --name N             device name (default SBOX-M)
  --version V          application version: V0100, V0101, V0102 or 1.2.0.0 (default V0102)
  --password PW        device password (default sbox)
  --hardware H         hardware version (default 1.0)
  --no-script-files    login/logout scripts transfer no files
  --auto-trigger-ms T  auto record trigger delay (default 500; -1 = none)
  --count N            N devices: addresses, unique IDs and names counted up, one shared discovery and shell endpoint
  --quiet              no console echo of the commands";

		public static int Main(string[] args)
		{
			SboxDeviceOptions o = new SboxDeviceOptions();
			int count = 1;
			SboxDeviceStandIn.Verbose = true;
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					string a = args[i];
					Func<string> next = () => args[++i];
					switch (a)
					{
						case "--address": o.Address = IPAddress.Parse(next()); break;
						case "--data-port": o.DataPort = int.Parse(next()); break;
						case "--message-port": o.MessagePort = int.Parse(next()); break;
						case "--discovery-address": o.DiscoveryAddress = IPAddress.Parse(next()); break;
						case "--discovery-port": o.DiscoveryPort = int.Parse(next()); break;
						case "--shell-port": o.ShellPort = int.Parse(next()); break;
						case "--unique-id": o.UniqueID = Convert.ToInt64(next(), 16); break;
						case "--name": o.DeviceName = next(); break;
						case "--version": o.ApplicationVersion = SboxDeviceOptions.ParseVersion(next()); break;
						case "--password": o.Password = next(); break;
						case "--hardware": o.HardwareVersion = next(); break;
						case "--no-script-files": o.ScriptFiles = false; break;
						case "--auto-trigger-ms": o.AutoTriggerMs = int.Parse(next()); break;
						case "--count": count = int.Parse(next()); break;
						case "--quiet": SboxDeviceStandIn.Verbose = false; break;
						default: Console.Error.WriteLine(Usage); return 2;
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message + "\r\n" + Usage);
				return 2;
			}

			List<SboxDeviceStandIn> devices = new List<SboxDeviceStandIn>();
			if (o.DiscoveryAddress == null) o.DiscoveryAddress = o.Address;
			for (int n = 0; n < count; n++)
			{
				byte[] address = o.Address.GetAddressBytes();
				address[3] += (byte)n;
				SboxDeviceStandIn d = new SboxDeviceStandIn(new SboxDeviceOptions
				{
					Address = new IPAddress(address), DataPort = o.DataPort, MessagePort = o.MessagePort,
					DiscoveryAddress = o.DiscoveryAddress, DiscoveryPort = o.DiscoveryPort, ShellPort = o.ShellPort,
					UniqueID = o.UniqueID + n, DeviceName = count > 1 ? o.DeviceName + " " + (n + 1) : o.DeviceName,
					ApplicationVersion = o.ApplicationVersion, Password = o.Password, HardwareVersion = o.HardwareVersion,
					ScriptFiles = o.ScriptFiles, AutoTriggerMs = o.AutoTriggerMs,
				});
				d.Start();
				devices.Add(d);
				Console.WriteLine("SBOX-M stand-in \"" + d.DeviceName + "\" " + d.PlugInAssemblyName + " on " + d.Address + " data " + d.DataPort + " message " + d.MessagePort + " discovery " + d.DiscoveryEndPoint);
			}

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			new Thread(() => { try { if (Console.ReadLine() != null) quit.Set(); } catch { } }) { IsBackground = true }.Start();
			quit.WaitOne();
			foreach (SboxDeviceStandIn d in devices) d.Dispose();
			return 0;
		}
	}
}
