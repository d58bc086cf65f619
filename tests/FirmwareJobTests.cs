using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using SBOX_M.Host;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>
	/// From the host stand-in: network tab → "Gerätemanager" (DeviceManager_Dlg) → the firmware
	/// dialogs, against a device stand-in whose boot-loader shell the Firmware layer's setting points at.
	/// The dialogs' modal boxes, progress windows and file dialogs are answered by a timer on the test
	/// thread. Paths FirmwareTests takes through FirmwareList / FirmwareItem directly are not repeated.
	/// </summary>
	[Collection("EShell")]
	public class FirmwareJobTests
	{
		private const long UniqueID = 0x000EF0010001L;

		/// <summary>A host with the plug-in open, and a device stand-in (shell on a free port) it finds.</summary>
		private sealed class Rig : IDisposable
		{
			public readonly string Project, Family, Files;	// Files: firmware files and backups
			public readonly SboxDeviceStandIn Device;
			public readonly HostForm Host;

			public Rig(string strAddress)
			{
				Project = NewFolder("fw_project");
				Family = NewFolder("fw_family");
				Files = NewFolder("fw_files");
				const string strTable = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TranslationTable.xml";
				File.Copy(Path.Combine(Path.GetDirectoryName(typeof(FirmwareJobTests).Assembly.Location), strTable), Family + strTable);
				IPAddress oAddress = IPAddress.Parse(strAddress);
				int iShellPort;
				using (UdpClient oProbe = new UdpClient(new IPEndPoint(oAddress, 0)))
					iShellPort = ((IPEndPoint)oProbe.Client.LocalEndPoint).Port;
				Device = new SboxDeviceStandIn(new SboxDeviceOptions { Address = oAddress, DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = iShellPort, DeviceName = "Cam F", Password = "geheim", AutoTriggerMs = -1 });
				Device.Start();
				EShell.ShellAddress = oAddress;		// as the host's --shell option sets it
				EShell.ShellPort = iShellPort;
				Host = new HostForm(Project, Family, "Netz F") { Discovery = Device.DiscoveryEndPoint };
				Assert.True(Host.OpenPlugIn(), "open failed: " + Host.OpenError);
			}

			public ShellServer Shell
			{
				get { return (ShellServer)typeof(SboxDeviceStandIn).GetField("m_shell", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Device); }
			}

			/// <summary>The network tab's "Gerätemanager" button.</summary>
			public void ClickDeviceManager()
			{
				Control oNetworkCtrl = FindControl(Host.FrameTabs.Control, c => c.GetType().Name == "Device_NetworkCtrl");
				ClickToolBar(oNetworkCtrl, "m_oBtnDeviceManager");
			}

			public void Dispose()
			{
				Host.ClosePlugIn();
				Host.Dispose();
				Device.Dispose();
				foreach (string strFolder in new[] { Project, Family, Files })
					try { Directory.Delete(strFolder, true); } catch (IOException) { }
			}
		}

		/// <summary>Runs the button's click handler (as ModuleTests do).</summary>
		private static void Click(Form oForm, string strButton)
		{
			oForm.GetType().GetMethod(strButton + "_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oForm, new object[] { oForm, EventArgs.Empty });
		}

		/// <summary>
		/// Answers what the job shows, from the test thread's message loop (Mono runs a timer's ticks one at
		/// a time, so an answer that may open a form runs as a posted call): a registered action per form
		/// type, once per form, after it has shown; message boxes (recorded, answered by Answer); file
		/// dialogs (the next path of FileNames chosen, as their OK button leaves them); the password
		/// dialog. Progress windows run on by themselves.
		/// </summary>
		private sealed class ModalDriver : IDisposable
		{
			private readonly Timer m_oTimer = new Timer { Interval = 50 };
			private readonly Control m_oInvoker = new Control();
			private readonly Dictionary<string, Action<Form>> m_oActions = new Dictionary<string, Action<Form>>();
			private readonly HashSet<Form> m_oDone = new HashSet<Form>();
			public readonly List<string> Boxes = new List<string>();
			/// <summary>Per file dialog shown: the path to type in, from the name the dialog proposes.</summary>
			public readonly Queue<Func<string, string>> FileNames = new Queue<Func<string, string>>();
			public Func<string, DialogResult> Answer = s => DialogResult.OK;

			public ModalDriver()
			{
				m_oInvoker.CreateControl();
				m_oTimer.Tick += delegate { Tick(); };
				m_oTimer.Start();
			}

			public void On<T>(Action<T> oAction) where T : Form
			{
				m_oActions[typeof(T).Name] = f => oAction((T)f);
			}

			private void Tick()
			{
				Form oForm = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
				// a form is answered once, when it has shown (its Load, which may open forms itself, has run)
				if (oForm == null || m_oDone.Contains(oForm) || !Field<bool>(oForm, "shown_raised")) return;
				string strType = oForm.GetType().Name;
				Action oAction = null;
				if (strType == "MessageBoxForm")
				{
					string strText = oForm.Text + ": " + Field<string>(oForm, "msgbox_text");
					Boxes.Add(strText);
					oAction = () => oForm.DialogResult = Answer(strText);
				}
				else if (strType == "DialogForm")
				{
					// a file dialog: the next path is chosen, as its OK button leaves it
					FileDialog oDialog = Field<FileDialog>(oForm, "owner");
					Boxes.Add("File: " + oDialog.FileName);
					string strPath = FileNames.Dequeue()(oDialog.FileName);
					oAction = () => ChooseFile(oForm, strPath);
				}
				else if (strType == "Device_EnterPassword_Dlg")
				{
					oAction = () =>
					{
						Field<TextBox>(oForm, "m_oTbPassword").Text = "geheim";
						Click(oForm, "m_oBtnOKClose");
					};
				}
				else if (m_oActions.ContainsKey(strType))
				{
					oAction = () => m_oActions[strType](oForm);
				}
				if (oAction == null) return;
				// run from the message loop, not from this tick: what the action opens is answered by later ticks
				m_oDone.Add(oForm);
				m_oInvoker.BeginInvoke(oAction);
			}

			public void Dispose()
			{
				m_oTimer.Dispose();
				m_oInvoker.Dispose();
			}
		}

		/// <summary>An application image as the stand-in reads it: version header, name, then code.</summary>
		private static byte[] ApplicationImage(Version oVersion, string strName, int iLength)
		{
			MemoryStream oStream = new MemoryStream();
			BinaryWriter oWriter = new BinaryWriter(oStream);
			oWriter.Write(oVersion.Major); oWriter.Write(oVersion.Minor); oWriter.Write(oVersion.Build); oWriter.Write(oVersion.Revision);
			oWriter.Write((byte)strName.Length); oWriter.Write(System.Text.Encoding.ASCII.GetBytes(strName));
			oStream.SetLength(iLength);
			return oStream.ToArray();
		}

		/// <summary>A firmware file with one item for hardware 1.0 / application type 1 whose one step is the application.</summary>
		private static string FirmwareFile(string strFolder, string strHardwareVersion, Version oVersion)
		{
			FirmwareList oList = new FirmwareList(0, null);
			FirmwareItem oItem = new FirmwareItem(oList);
			oItem.SupportedHardwareVersions.Add(strHardwareVersion);
			oItem.SupportedSoftwareIDs = new int[] { 1 };
			oItem.ReleaseVersion = oVersion;
			FirmwareStep_FlashBlock oStep = new FirmwareStep_FlashBlock();
			oStep.Name = "APPLICATION";
			oStep.RAMStartAddress = 0xA1000000;
			oStep.Data = ApplicationImage(oVersion, "SBOX-M-M", 20000);
			oItem.FirmwareStepList.Add(oStep);
			oList.Add(oItem);
			string strPath = strFolder + "firmware " + oVersion + ".sbof";
			Assert.True(oList.SaveFirmwareFile(strPath));
			return strPath;
		}

		[Fact]
		public void ChangeFirmware_WithBackupFirst_FlashesTheNewApplication()
		{
			using (ModalDriver oDriver = new ModalDriver())
			using (Rig oRig = new Rig("127.0.0.223"))
			{
				string strFirmware = FirmwareFile(oRig.Files, "1.0", new Version(2, 0, 1, 0));
				oDriver.On<DeviceManager_Dlg>(d =>
				{
					Field<ListView>(d, "m_oLstVNetworkList").Items[0].Selected = true;
					ClickToolBar(d, "m_oBtnChangeFirmware");
					d.DialogResult = DialogResult.OK;
				});
				oDriver.On<Device_ChangeFirmware_Dlg>(d =>
				{
					Click(d, "m_oBtnBrowseFirmwareFile");
					Field<CheckBox>(d, "m_oChBBackupCurrentFirmware").Checked = true;
					Click(d, "m_oBtnOKClose");
				});
				oDriver.FileNames.Enqueue(s => strFirmware);
				oDriver.FileNames.Enqueue(s => oRig.Files + s);
				oRig.ClickDeviceManager();

				Assert.Equal(new Version(2, 0, 1, 0), oRig.Shell.ApplicationVersion);
				Assert.Single(Directory.GetFiles(oRig.Files, "Backup of Cam F *.sbof"));
			}
		}

		/// <summary>The firmware button's menu (DeviceManager_Dlg): back up the device, then download an add-in.</summary>
		[Fact]
		public void FirmwareMenu_BacksUpTheDeviceAndDownloadsAnAddIn()
		{
			using (ModalDriver oDriver = new ModalDriver())
			using (Rig oRig = new Rig("127.0.0.224"))
			{
				oDriver.On<DeviceManager_Dlg>(d =>
				{
					Field<ListView>(d, "m_oLstVNetworkList").Items[0].Selected = true;
					Field<MenuItem>(d, "m_oMnuItemBackupFirmware").PerformClick();
					d.DialogResult = DialogResult.OK;
				});
				oDriver.On<Device_BackupFirmware_Dlg>(d => Click(d, "m_oBtnOKClose"));
				oDriver.FileNames.Enqueue(s => oRig.Files + s);
				oRig.ClickDeviceManager();
				string strBackup = Directory.GetFiles(oRig.Files, "Backup of Cam F *.sbof").Single();
				FirmwareList oBackup = new FirmwareList(0, null);
				Assert.True(oBackup.LoadFirmwareFile(strBackup, null));
				Assert.Equal(0, oBackup.GetMostSuitableFirmwareIndex("1.0", 1, UniqueID));
				Assert.Contains(oBackup[0].FirmwareStepList.Cast<FirmwareStep_FlashBlock>(), b => b.Name == "APPLICATION" && b.Data.SequenceEqual(oRig.Shell.ReadFlash("APPLICATION")));

				// an add-in for this device only: one FRAM block
				FirmwareList oList = new FirmwareList(0, null);
				FirmwareItem oItem = new FirmwareItem(oList);
				oItem.SupportedHardwareVersions.Add("1.0");
				oItem.SupportedSoftwareIDs = new int[] { 1 };
				oItem.SupportedUniqueIDs = new long[] { UniqueID };
				FirmwareStep_FlashBlock oStep = new FirmwareStep_FlashBlock();
				oStep.Name = "ZALLEVIA FRAM";
				oStep.RAMStartAddress = 0xA1000000;
				oStep.Data = new byte[] { 1, 2, 3, 4, 5 };
				oItem.FirmwareStepList.Add(oStep);
				oList.Add(oItem);
				string strAddIn = oRig.Files + "addin.sboa";
				Assert.True(oList.SaveFirmwareFile(strAddIn));
				oDriver.On<DeviceManager_Dlg>(d =>
				{
					Field<ListView>(d, "m_oLstVNetworkList").Items[0].Selected = true;
					Field<MenuItem>(d, "m_oMnuItemDownloadAddIn").PerformClick();
					d.DialogResult = DialogResult.OK;
				});
				oDriver.On<Device_ChangeFirmware_Dlg>(d =>
				{
					Click(d, "m_oBtnBrowseFirmwareFile");
					Click(d, "m_oBtnOKClose");
				});
				oDriver.FileNames.Enqueue(s => strAddIn);
				oRig.ClickDeviceManager();
				Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, oRig.Shell.ReadFlash("ZALLEVIA FRAM").Take(5).ToArray());
				Assert.Contains(oDriver.Boxes, b => b.Contains("Add-Ins war erfolgreich"));
			}
		}

		[Fact]
		public void ChangeFirmware_WithAFileNoneOfWhoseItemsSuits_DownloadsNothing()
		{
			using (ModalDriver oDriver = new ModalDriver())
			using (Rig oRig = new Rig("127.0.0.226"))
			{
				string strFirmware = FirmwareFile(oRig.Files, "2.0", new Version(2, 0, 1, 0));	// for other hardware
				byte[] abApplication = oRig.Shell.ReadFlash("APPLICATION");
				bool bStartEnabled = true;
				oDriver.On<DeviceManager_Dlg>(d =>
				{
					Field<ListView>(d, "m_oLstVNetworkList").Items[0].Selected = true;
					ClickToolBar(d, "m_oBtnChangeFirmware");
					d.DialogResult = DialogResult.OK;
				});
				oDriver.On<Device_ChangeFirmware_Dlg>(d =>
				{
					Click(d, "m_oBtnBrowseFirmwareFile");
					bStartEnabled = Field<Button>(d, "m_oBtnOKClose").Enabled;
					Click(d, "m_oBtnOKClose");	// the handler checks again
				});
				oDriver.FileNames.Enqueue(s => strFirmware);
				oRig.ClickDeviceManager();

				Assert.Contains(oDriver.Boxes, b => b.Contains("keine zum Gerät kompatible Firmware"));
				Assert.False(bStartEnabled);
				Assert.Equal(abApplication, oRig.Shell.ReadFlash("APPLICATION"));
				Assert.Equal(new Version(1, 2, 0, 0), oRig.Device.ApplicationVersion);
			}
		}

		[Fact]
		public void NetworkSettings_OfABootingDevice_AreWrittenBackIntoItsConfigBlocks()
		{
			using (ModalDriver oDriver = new ModalDriver())
			using (Rig oRig = new Rig("127.0.0.221"))
			{
				oDriver.On<DeviceManager_Dlg>(d => { ClickToolBar(d, "m_oBtnChangeNetwork"); d.DialogResult = DialogResult.OK; });
				oDriver.On<Device_ChangeNetworkSettings_Dlg>(d =>
				{
					Field<TextBox>(d, "m_oTbDeviceNetwork_IPAddress").Text = "127.0.0.222";
					Field<TextBox>(d, "m_oTbDeviceNetwork_DataPort").Text = "41234";
					Click(d, "m_oBtnOKClose");
				});
				oRig.ClickDeviceManager();

				byte[] abConfig0 = oRig.Shell.ReadFlash("ZALLEVIA CONFIG 0");
				Assert.Equal(new byte[] { 127, 0, 0, 222 }, abConfig0.Skip(20).Take(4).ToArray());
				Assert.Equal(41234, BitConverter.ToInt32(oRig.Shell.ReadFlash("ZALLEVIA CONFIG 1"), 0));
			}
		}

		/// <summary>
		/// A flash block's dialog with the import version typed as one number: OK says the format is
		/// wrong and keeps the dialog open; the block keeps its version.
		/// </summary>
		[Fact]
		public void FlashBlockDialog_VersionOfOneNumber_IsRefusedOnOK()
		{
			FirmwareStep_FlashBlock oStep = new FirmwareStep_FlashBlock();
			oStep.Name = "APPLICATION";
			oStep.Data = new byte[] { 1, 2, 3 };
			using (ModalDriver oDriver = new ModalDriver())
			using (FirmwareStep_FlashBlock_Dlg oDlg = new FirmwareStep_FlashBlock_Dlg(oStep, null))
			{
				oDlg.Show();
				Field<TextBox>(oDlg, "m_oTbVersionOfImport").Text = "2";
				Click(oDlg, "m_oBtnOKClose");
				Assert.Contains(oDriver.Boxes, b => b.EndsWith("Version not in correct format"));
				Assert.NotEqual(DialogResult.OK, oDlg.DialogResult);
			}
			Assert.Equal(new Version(0, 0, 0, 0), oStep.VersionOfImport);
		}
	}
}
