using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>
	/// Firmware layer (011): firmware files, choice of the firmware item, and backup / download
	/// through EShell against the boot-loader shell stand-in. Tests that set EShell.ShellAddress /
	/// ShellPort belong to the "EShell" collection, so they never run at the same time.
	/// </summary>
	[Collection("EShell")]
	public class FirmwareTests
	{
		private const long UniqueID = 0x000EF0010001L;

		private static FirmwareItem Item(FirmwareList list, string hardwareVersion, int applicationType, long[] uniqueIDs, Version release)
		{
			FirmwareItem item = new FirmwareItem(list);
			item.SupportedHardwareVersions.Add(hardwareVersion);
			item.SupportedSoftwareIDs = new int[] { applicationType };
			// An empty array lets an item suit any device. A non-empty array limits it to the IDs
			// listed; index 1 and index 4 in the selection test show this.
			item.SupportedUniqueIDs = uniqueIDs;
			item.ReleaseVersion = release;
			return item;
		}

		private static FirmwareStep_FlashBlock Block(string name, byte[] data)
		{
			FirmwareStep_FlashBlock step = new FirmwareStep_FlashBlock();
			step.Name = name;
			step.RAMStartAddress = 0xA1000000;
			step.Data = data;
			return step;
		}

		/// <summary>An application image as the stand-in reads it: version header, name, then code.</summary>
		private static byte[] ApplicationImage(Version version, string name, int length)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(version.Major); w.Write(version.Minor); w.Write(version.Build); w.Write(version.Revision);
			w.Write((byte)name.Length); w.Write(Encoding.ASCII.GetBytes(name));
			// Four Int32 values take 16 bytes and the length byte takes 1, so an 8-character name
			// makes a 25-byte header and filling starts at i = 25. If length is shorter than the
			// header, nothing is added and the array comes back longer than length.
			for (int i = (int)ms.Length; i < length; i++) w.Write((byte)(i * 7));
			return ms.ToArray();
		}

		[Fact]
		public void SavedFirmwareFile_LoadsBackWithItemsAndSteps()
		{
			// A fresh GUID in the name keeps runs from sharing one file, and the finally block
			// deletes it.
			string path = Path.Combine(Path.GetTempPath(), "FirmwareTests_" + Guid.NewGuid().ToString("N") + ".sbof");
			try
			{
				FirmwareList saved = new FirmwareList(0, null);
				FirmwareItem item = Item(saved, "1.0", 1, new long[] { UniqueID }, new Version(3, 4, 5, 6));
				FirmwareStep_FlashBlock block = Block("application", new byte[] { 1, 2, 3 });
				// The copy settings are filled in so the round trip also covers CurrentDevice_Name
				// and the copy arguments, not only the data.
				block.UseCurrentDevice_Data_ForCopy = true;
				block.CurrentDevice_Name = "ZALLEVIA CONFIG 1";
				block.FlashBlockCopyArgument_List.Add(new FlashBlockCopyArgument(0x5C, 204, 0x5C));
				item.FirmwareStepList.Add(block);
				item.FirmwareStepList.Add(Block("ZALLEVIA FRAM", new byte[] { 9 }));
				saved.Add(item);
				saved.Add(Item(saved, "2.0", 2, new long[0], new Version(1, 0)));
				Assert.True(saved.SaveFirmwareFile(path));

				FirmwareList loaded = new FirmwareList(0, null);
				Assert.True(loaded.LoadFirmwareFile(path, null));
				Assert.Equal(2, loaded.Count);
				FirmwareItem back = loaded[0];
				Assert.Same(loaded, back.FirmwareList);
				Assert.Equal(new Version(3, 4, 5, 6), back.ReleaseVersion);
				Assert.Equal(new long[] { UniqueID }, back.SupportedUniqueIDs);
				Assert.Equal(2, back.FirmwareStepList.Count);
				FirmwareStep_FlashBlock backBlock = (FirmwareStep_FlashBlock)back.FirmwareStepList[0];
				// The block was saved as "application" and comes back upper-cased, so the saved
				// name is normalised during saving or loading.
				Assert.Equal("APPLICATION", backBlock.Name);
				Assert.Equal(new byte[] { 1, 2, 3 }, backBlock.Data);
				Assert.Equal(0xA1000000u, backBlock.RAMStartAddress);
				Assert.Equal("ZALLEVIA CONFIG 1", backBlock.CurrentDevice_Name);
				Assert.Equal(204u, ((FlashBlockCopyArgument)backBlock.FlashBlockCopyArgument_List[0]).Length);
				Assert.Equal("2.0", loaded[1].SupportedHardwareVersions[0]);

				// A file that is not a firmware file fails and leaves the loaded items alone.
				File.WriteAllText(path, "no firmware");
				// After a failed load the list still holds the two items from the earlier load.
				Assert.False(loaded.LoadFirmwareFile(path, null));
				Assert.Equal(2, loaded.Count);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void MostSuitableFirmware_MatchesHardwareTypeAndUniqueID()
		{
			FirmwareList list = new FirmwareList(0, null);
			list.Add(Item(list, "1.0", 1, new long[0], new Version(1, 0)));                  // 0
			list.Add(Item(list, "1.0", 1, new long[] { 0x1234 }, new Version(9, 0)));        // 1 other device only
			list.Add(Item(list, "1.0", 1, new long[0], new Version(2, 0)));                  // 2
			list.Add(Item(list, "2.0", 1, new long[0], new Version(5, 0)));                  // 3 other hardware
			list.Add(Item(list, "1.0", 2, new long[] { UniqueID }, new Version(6, 0)));      // 4 other type

			// Items 0 and 2 suit any device with hardware 1.0 and type 1. Index 1 is excluded
			// because it lists another ID, index 3 has other hardware and index 4 has another
			// type. Of the two, release 2.0 beats 1.0, so the result is 2.
			Assert.Equal(2, list.GetMostSuitableFirmwareIndex("1.0", 1, UniqueID));
			// With ID 0x1234, item 1 also suits, and its release 9.0 is the highest of items 0, 1
			// and 2.
			Assert.Equal(1, list.GetMostSuitableFirmwareIndex("1.0", 1, 0x1234));
			Assert.Equal(4, list.GetMostSuitableFirmwareIndex("1.0", 2, UniqueID));
			// Item 4 is the only type-2 item, and it is limited to UniqueID, so no item suits.
			Assert.Equal(-1, list.GetMostSuitableFirmwareIndex("1.0", 2, 0x1234));
			Assert.Equal(-1, list.GetMostSuitableFirmwareIndex("3.0", 1, UniqueID));
		}

		[Fact]
		public void BackupAndDownload_ThroughTheShell_ChangeTheDevicesFlash()
		{
			int port;
			// Binding to port 0 makes the OS pick a free port. The probe is closed again so the
			// server can bind that port.
			using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
			}
			using (ShellServer server = new ShellServer(IPAddress.Loopback, port, UniqueID, "Camera 1", "1.0", 1, new Version(1, 2, 3, 4)))
			{
				server.Start();
				EShell.ShellAddress = IPAddress.Loopback;
				EShell.ShellPort = port;
				FirmwareList list = new FirmwareList(UniqueID, null);
				try
				{
					Assert.Equal(true, list.ConnectDevice_Worker(null, UniqueID));
					Assert.Equal(EShell.eState.stConnected, list.State);
					Assert.Equal(UniqueID, list.ConnectedDevice_UniqueID);
					Assert.Equal(new Version(1, 2, 3, 4), list.ConnectedDevice_ApplicationVersion);

					// Backup: every block but the boot loader's and CONFIG 0, as the device holds it.
					FirmwareItem backup = list.CreateDeviceBackup_Worker(null, null) as FirmwareItem;
					Assert.NotNull(backup);
					Assert.Equal(3, backup.FirmwareStepList.Count);
					foreach (FirmwareStep_FlashBlock step in backup.FirmwareStepList)
					{
						Assert.Equal(server.ReadFlash(step.Name), step.Data);
					}
					FirmwareList backupFile = new FirmwareList(0, null);
					backupFile.Add(backup);
					// The backup records the connected device's hardware version, type and ID, so
					// a file holding it picks it again for this device.
					Assert.Equal(0, backupFile.GetMostSuitableFirmwareIndex(list.ConnectedDevice_HardwareVersion, list.ApplicationTypeID, UniqueID));

					// Download: a new application and FRAM contents, staged in RAM and programmed.
					byte[] application = ApplicationImage(new Version(2, 0, 1, 0), "SBOX-M-M", 20000);
					byte[] fram = new byte[] { 5, 6, 7, 8 };
					FirmwareItem update = new FirmwareItem(list);
					update.FirmwareStepList.Add(Block("APPLICATION", application));
					update.FirmwareStepList.Add(Block("ZALLEVIA FRAM", fram));
					Assert.Equal(true, update.Download(null, null));
					byte[] flashed = server.ReadFlash("APPLICATION");
					Assert.Equal(application, Slice(flashed, 0, application.Length));
					// The flashed block is longer than the image, and every byte past the image
					// must read 0xFF.
					Assert.All(Slice(flashed, application.Length, flashed.Length - application.Length), b => Assert.Equal(0xFF, b));
					Assert.Equal(fram, Slice(server.ReadFlash("ZALLEVIA FRAM"), 0, fram.Length));
					Assert.Equal(new Version(2, 0, 1, 0), server.ApplicationVersion);

					// A zero-length read needs no device; a read the device rejects ("BD") gives null.
					Assert.Empty(list.FlashRead("ZALLEVIA CONFIG 0", 0, 0, null));
					Assert.Null(list.MemoryRead(0x90000000, 16, null));

					// Restoring the backup brings the old application back.
					Assert.Equal(true, backup.Download(null, null));
					Assert.Equal(new Version(1, 2, 3, 4), server.ApplicationVersion);
					foreach (FirmwareStep_FlashBlock step in backup.FirmwareStepList)
					{
						Assert.Equal(step.Data, server.ReadFlash(step.Name));
					}
				}
				finally
				{
					// Disconnect runs even when an assertion throws, so the list is disconnected
					// before the server is disposed.
					list.DisconnectDevice();
				}
				Assert.Equal(EShell.eState.stDisconnected, list.State);
			}
		}

		private static byte[] Slice(byte[] data, int start, int length)
		{
			byte[] part = new byte[length];
			// Array.Copy throws if start plus length goes past the end of data, so a short read
			// fails the test there.
			Array.Copy(data, start, part, 0, length);
			return part;
		}
	}
}
