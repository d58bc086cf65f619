using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using SBOX_M.Host;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>The device network (find/add/rename/remove, online/offline, passwords) from the host stand-in's
	/// network tab and through DeviceManager, against device stand-ins on 127.0.0.7x.</summary>
	public class DeviceNetworkTests
	{
		private static readonly string[] PlugIns = { "V0100", "V0101", "V0102" };

		// a family folder with the plug-in's translation table and the device plug-ins the login scripts name
		private static string NewFamily()
		{
			string strDir = Path.Combine(Path.GetTempPath(), "sboxm_net_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(strDir);
			string strBin = Path.GetDirectoryName(typeof(DeviceNetworkTests).Assembly.Location) + Path.DirectorySeparatorChar;
			File.Copy(strBin + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TranslationTable.xml", strDir + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TranslationTable.xml");
			foreach (string strVersion in PlugIns)
				File.Copy(strBin + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC." + strVersion + ".dll", strDir + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC." + strVersion + ".dll");
			return strDir;
		}

		private static SboxDeviceStandIn StartDevice(string strAddress, string strName, string strVersion, IPEndPoint oDiscovery)
		{
			var oDevice = new SboxDeviceStandIn(new SboxDeviceOptions { Address = IPAddress.Parse(strAddress), DataPort = 0, MessagePort = 0,
				DiscoveryAddress = oDiscovery == null ? null : oDiscovery.Address, DiscoveryPort = oDiscovery == null ? 0 : oDiscovery.Port, ShellPort = 0,
				DeviceName = strName, Password = "geheim", ApplicationVersion = SboxDeviceOptions.ParseVersion(strVersion), AutoTriggerMs = -1,
				UniqueID = 0x000EF0010000 + IPAddress.Parse(strAddress).GetAddressBytes()[3] });
			oDevice.Start();
			return oDevice;
		}

		private static int FreeUdpPort()
		{
			using (var oSocket = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
				return ((IPEndPoint)oSocket.Client.LocalEndPoint).Port;
		}

		/// <summary>Answers the modal forms shown while the action runs (the test thread's modal loops pump the
		/// timer): a form whose type name has a handler gets it once, every other modal form (message boxes) is
		/// answered with eAnswer. Returns the titles of all forms it met, in order.</summary>
		private static List<string> Answering(Action oAction, Dictionary<string, Func<Form, bool>> oHandlers, DialogResult eAnswer = DialogResult.OK)
		{
			var oSeen = new List<string>();
			var oDone = new HashSet<Form>();
			using (var oTimer = new Timer { Interval = 50 })
			{
				oTimer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					{
						if (!f.Visible || !f.Modal || oDone.Contains(f)) continue;
						Func<Form, bool> act;
						if (oHandlers != null && oHandlers.TryGetValue(f.GetType().Name, out act))
						{
							// a progress window ends by itself; a handler answering false is asked again later
							if (act == null || !act(f)) continue;
							oDone.Add(f); oSeen.Add(f.GetType().Name);
						}
						else
						{
							oDone.Add(f); oSeen.Add(f.GetType().Name + ":" + f.Text);
							Form g = f;
							OnItsThread(g, () => g.DialogResult = eAnswer);
						}
						return;
					}
				};
				oTimer.Start();
				oAction();
				oTimer.Stop();
			}
			return oSeen;
		}

		private static Dictionary<string, Func<Form, bool>> Handlers(params object[] aoPairs)
		{
			var oHandlers = new Dictionary<string, Func<Form, bool>> { { "ProgressWindow", null } };
			for (int i = 0; i < aoPairs.Length; i += 2) oHandlers[(string)aoPairs[i]] = (Func<Form, bool>)aoPairs[i + 1];
			return oHandlers;
		}

		private static Func<Form, bool> EnterPassword(string strPassword)
		{
			// asked by the connecting worker thread, the dialog is shown on the window's thread: answered on its thread
			return f => { OnItsThread(f, () => { Field<TextBox>(f, "m_oTbPassword").Text = strPassword; Field<Button>(f, "m_oBtnOKClose").PerformClick(); }); return true; };
		}

		private static void OnItsThread(Form f, Action act)
		{
			if (f.InvokeRequired) f.BeginInvoke(act); else act();
		}

		private static IEnumerable<Control> All(Control oRoot)
		{
			foreach (Control c in oRoot.Controls)
			{
				yield return c;
				foreach (Control d in All(c)) yield return d;
			}
		}

		// The network tab's Add (search dialog, both found devices ticked), online, rename, delete one, delete all.
		[Fact]
		public void NetworkTab_SearchAdd_Rename_Delete()
		{
			string strProject = Path.Combine(Path.GetTempPath(), "sboxm_netp_" + Guid.NewGuid().ToString("N")), strFamily = NewFamily();
			var oDiscovery = new IPEndPoint(IPAddress.Parse("127.0.0.71"), FreeUdpPort());
			using (SboxDeviceStandIn oDevA = StartDevice("127.0.0.71", "Cam A", "V0102", oDiscovery))
			using (SboxDeviceStandIn oDevB = StartDevice("127.0.0.72", "Cam B", "V0101", oDiscovery))
			using (SboxDeviceStandIn oDevC = StartDevice("127.0.0.79", "Cam C", "V0102", null))
			{
			using (var oHost = new HostForm(strProject, strFamily, "Netz N") { Discovery = oDiscovery })
			{
				oHost.Show();	// OnLoad opens the plug-in
				Application.DoEvents();
				Assert.NotNull(oHost.Module);
				DeviceManager oDeviceManager = oHost.Module.ActiveMultiSequenz.DeviceManager;
				Device_NetworkCtrl oCtrl = All(oHost.FrameTabs.Control).OfType<Device_NetworkCtrl>().Single();
				ListView oList = Field<ListView>(oCtrl, "m_oLstVDeviceList");
				TreeNode oNetworkNode = oHost.DeviceNode.Nodes[0];

				List<string> oSeen = Answering(() => ClickToolBar(oCtrl, "m_oBtnAddDevice"), Handlers(
					"Device_NetworkAdd_Dlg", (Func<Form, bool>)(f =>
					{
						// once the search has listed both devices, ticked
						if (Field<ListView>(f, "m_oLstVNetworkList").CheckedItems.Count < 2) return false;
						Field<Button>(f, "m_oBtnOKClose").PerformClick();
						return true;
					}),
					"Device_EnterPassword_Dlg", EnterPassword("geheim")));
				Assert.Equal(2, oSeen.Count(t => t == "Device_EnterPassword_Dlg"));	// no stored password yet: asked for each
				Assert.Equal(2, oDeviceManager.Count);
				Assert.Equal(new[] { "Cam A", "Cam B" }, oList.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s));
				Assert.Equal(2, oNetworkNode.Nodes.Count);
				Assert.Equal(2, All(oHost.FrameTabs.Control).OfType<TabPage_DeviceSettings>().Count());	// one settings tab per device
				Assert.Equal("Netz N", oDevA.NetworkName);

				// the device manager dialog lists what its own search finds
				var oFound = new List<string>();
				Answering(() => ClickToolBar(oCtrl, "m_oBtnDeviceManager"), Handlers("DeviceManager_Dlg", (Func<Form, bool>)(f =>
					{
						ListView oDlgList = Field<ListView>(f, "m_oLstVNetworkList");
						if (oDlgList.Items.Count < 2) return false;
						oFound.AddRange(oDlgList.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text + " " + i.SubItems[3].Text));
						Field<Button>(f, "m_oBtnOKClose").PerformClick();
						return true;
					})));
				Assert.Equal(2, oFound.Count);
				Assert.Contains(oFound, t => t.StartsWith("Cam B 127.0.0.72") && t.EndsWith("Netz N"));

				int iOfflineImage = oNetworkNode.ImageIndex;
				Answering(() => ClickToolBar(oCtrl, "m_oBtnOnlineOfflineDevice"), Handlers());
				Assert.Equal(eDeviceManager_NetworkState.Online, oDeviceManager.NetworkState);
				Assert.True(oDevA.LoggedIn && oDevB.LoggedIn);
				Assert.True(Field<ToolBarButton>(oCtrl, "m_oBtnOnlineOfflineDevice").Pushed);
				Assert.Equal(iOfflineImage - (eTreeCtrlImageIndex.Network_Offline - eTreeCtrlImageIndex.Network_Online), oNetworkNode.ImageIndex);

				ListViewItem oItemA = oList.Items.Cast<ListViewItem>().Single(i => i.Text == "Cam A");
				oItemA.Selected = true;
				Answering(() => ClickToolBar(oCtrl, "m_oBtnRenameDevice"), Handlers("Device_ChangeName_Dlg", (Func<Form, bool>)(f =>
					{ Field<TextBox>(f, "m_oTbDeviceName").Text = "Cam Links"; Field<Button>(f, "m_oBtnOKClose").PerformClick(); return true; })));
				Assert.Equal("Cam Links", oDevA.DeviceName);
				Assert.Contains(oNetworkNode.Nodes.Cast<TreeNode>(), n => n.Text == "Cam Links");
				Assert.Contains(oList.Items.Cast<ListViewItem>(), i => i.Text == "Cam Links");
				Assert.Contains(All(oHost.FrameTabs.Control).OfType<TabPage_DeviceSettings>(), t => t.Text == "Cam Links");

				oList.SelectedItems.Clear();
				oList.Items.Cast<ListViewItem>().Single(i => i.Text == "Cam B").Selected = true;
				Answering(() => ClickToolBar(oCtrl, "m_oBtnDeleteDevice"), Handlers(), DialogResult.Yes);
				Assert.Equal(1, oDeviceManager.Count);
				Assert.Single(oList.Items);
				Assert.Single(oNetworkNode.Nodes);
				Assert.False(oDevB.LoggedIn);

				// delete all with three devices: B back and C, both added by hand
				Assert.True(AddByHand(oDeviceManager, oDevB) && AddByHand(oDeviceManager, oDevC));
				Assert.Equal(3, oList.Items.Count);
				Answering(() => ClickToolBar(oCtrl, "m_oBtnDeleteAllDevices"), Handlers(), DialogResult.Yes);
				Assert.Equal(0, oDeviceManager.Count);
				Assert.Empty(oList.Items);
				Assert.Empty(oNetworkNode.Nodes);
				CloseHost(oHost);
			}
			// after a restart both devices are offered as known devices; one is added from that menu with its stored password
			using (var oHost = new HostForm(strProject, strFamily, "Netz N"))
			{
				oHost.Show();
				Application.DoEvents();
				Device_NetworkCtrl oCtrl = All(oHost.FrameTabs.Control).OfType<Device_NetworkCtrl>().Single();
				ContextMenu oKnown = Field<ContextMenu>(oCtrl, "m_oMnuKnownDeviceList");
				Assert.Equal(3, oKnown.MenuItems.Count);
				MenuItem oItem = oKnown.MenuItems.Cast<MenuItem>().Single(m => m.Text.StartsWith("Cam Links (127.0.0.71"));
				Assert.Empty(Answering(() => oItem.PerformClick(), Handlers()));
				Assert.Equal(1, oHost.Module.ActiveMultiSequenz.DeviceManager.Count);
				Assert.Equal(2, oKnown.MenuItems.Count);
				CloseHost(oHost);
			}
			}
			Directory.Delete(strProject, true);
			Directory.Delete(strFamily, true);
		}

		// Add lists the device its search found; "Manuell" (Device_NetworkProperty_Dlg) refuses equal data
		// and message ports, and the corrected entry is refused as already listed; OK adds the found device.
		[Fact]
		public void AddDialog_ByHand_RefusesEqualPortsAndDoubles()
		{
			string strProject = Path.Combine(Path.GetTempPath(), "sboxm_netp_" + Guid.NewGuid().ToString("N")), strFamily = NewFamily();
			var oDiscovery = new IPEndPoint(IPAddress.Parse("127.0.0.78"), FreeUdpPort());
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.78", "Cam H", "V0102", oDiscovery))
			using (var oHost = new HostForm(strProject, strFamily, "Netz H") { Discovery = oDiscovery })
			{
				oHost.Show();
				Application.DoEvents();
				Device_NetworkCtrl oCtrl = All(oHost.FrameTabs.Control).OfType<Device_NetworkCtrl>().Single();
				// the add dialog, once its search listed the device: "Manuell", then OK (one posted sequence; the nested
				// dialogs are answered by the timer)
				Func<Form, bool> oAddDlg = f =>
				{
					if (Field<ListView>(f, "m_oLstVNetworkList").CheckedItems.Count != 1) return false;
					ToolBarButton oManual = Field<ToolBarButton>(f, "m_oBtnAddDeviceManually");
					f.BeginInvoke((Action)(() =>
					{
						f.GetType().GetMethod("m_oToolBar_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { f, new ToolBarButtonClickEventArgs(oManual) });
						Assert.Equal(1, Field<ListView>(f, "m_oLstVNetworkList").Items.Count);
						Field<Button>(f, "m_oBtnOKClose").PerformClick();
					}));
					return true;
				};
				// the property dialog: the same port twice (refused, the dialog stays open), then the right ports
				Func<Form, bool> oPropertyDlg = f =>
				{
					Field<TextBox>(f, "m_oTbDeviceNetwork_IPAddress").Text = "127.0.0.78";
					Field<TextBox>(f, "m_oTbDeviceNetwork_DataPort").Text = oDevice.DataPort.ToString();
					Field<TextBox>(f, "m_oTbDeviceNetwork_MessagePort").Text = oDevice.DataPort.ToString();
					f.BeginInvoke((Action)(() =>
					{
						Field<Button>(f, "m_oBtnOKClose").PerformClick();
						Assert.True(f.Visible);
						Field<TextBox>(f, "m_oTbDeviceNetwork_MessagePort").Text = oDevice.MessagePort.ToString();
						Field<Button>(f, "m_oBtnOKClose").PerformClick();
					}));
					return true;
				};
				List<string> oSeen = Answering(() => ClickToolBar(oCtrl, "m_oBtnAddDevice"), Handlers("Device_NetworkAdd_Dlg", oAddDlg,
					"Device_NetworkProperty_Dlg", oPropertyDlg, "Device_EnterPassword_Dlg", EnterPassword("geheim")));
				Assert.Equal(new[] { "Device_NetworkAdd_Dlg", "Device_NetworkProperty_Dlg", "MessageBoxForm:Fehler", "MessageBoxForm:Fehler", "Device_EnterPassword_Dlg" }, oSeen);
				Assert.Equal(1, oHost.Module.ActiveMultiSequenz.DeviceManager.Count);
				Assert.Equal("Netz H", oDevice.NetworkName);
				CloseHost(oHost);
			}
			Directory.Delete(strProject, true);
			Directory.Delete(strFamily, true);
		}

		// AddDevice as the dialogs call it; a message box it shows (a failed add) is answered, so the test fails instead of waiting
		private static bool Add(DeviceManager oDeviceManager, Device_NetworkProperties oProps)
		{
			bool bAdded = false;
			Answering(() => bAdded = oDeviceManager.AddDevice(oProps, true), Handlers());
			return bAdded;
		}

		private static HostForm OpenHost(string strProject, string strFamily)
		{
			var oHost = new HostForm(strProject, strFamily, "Netz P");
			Assert.True(oHost.OpenPlugIn(), "open failed: " + oHost.OpenError);
			return oHost;
		}

		private static void CloseHost(HostForm oHost)
		{
			bool bClosed = false;
			Answering(() => bClosed = oHost.ClosePlugIn(), Handlers(), DialogResult.No);	// "save changes?" no
			Assert.True(bClosed);
			oHost.Dispose();
		}

		// A stored password the device refuses (11 11) is dropped (by the online's login
		// script check, which asks for it at once: cancelled here), the next online asks for it
		// (Device_EnterPassword_Dlg), stores it md5-crypted, and the login after that needs no prompt.
		[Fact]
		public void WrongStoredPassword_IsAskedFor_StoredAndUsedNextTime()
		{
			string strProject = Path.Combine(Path.GetTempPath(), "sboxm_netp_" + Guid.NewGuid().ToString("N")), strFamily = NewFamily();
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.73", "Cam P", "V0102", null))
			{
				HostForm oHost = OpenHost(strProject, strFamily);
				DeviceManager oDeviceManager = oHost.Module.ActiveMultiSequenz.DeviceManager;
				Device_NetworkProperties oProps = ByHand(oDevice);
				oDeviceManager.EnterEncodeDevicePassword("geheim", oProps, true);
				Assert.True(Add(oDeviceManager, oProps));
				oDeviceManager.EnterEncodeDevicePassword("veraltet", oProps, true);	// the stored password went stale

				bool bOnline = true;
				List<string> oSeen = Answering(() => bOnline = oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn), Handlers(), DialogResult.Cancel);
				Assert.False(bOnline);
				Assert.Contains(oSeen, t => t.StartsWith("Device_EnterPassword_Dlg"));
				Assert.Contains(oSeen, t => t.StartsWith("MessageBoxForm"));
				Assert.Null(oDeviceManager.KnownDevices_GetCreate(oProps, false).DevicePassword);
				Assert.False(oDevice.LoggedIn);

				oSeen = Answering(() => bOnline = oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn), Handlers("Device_EnterPassword_Dlg", EnterPassword("geheim")));
				Assert.True(bOnline);
				Assert.Contains("Device_EnterPassword_Dlg", oSeen);
				Assert.True(oDevice.LoggedIn);
				Assert.Equal(oDeviceManager.EncodePassword("geheim"), oDeviceManager.KnownDevices_GetCreate(oProps, false).DevicePassword);

				Assert.True(oDeviceManager.SetNetworkOffline(true));
				oSeen = Answering(() => bOnline = oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn), Handlers());
				Assert.True(bOnline);
				Assert.DoesNotContain("Device_EnterPassword_Dlg", oSeen);
				Assert.True(oDeviceManager.SetNetworkOffline(true));
				CloseHost(oHost);
			}
			Directory.Delete(strProject, true);
			Directory.Delete(strFamily, true);
		}

		// One network of three devices announcing 1.0, 1.1 and 1.2: each login script names its own
		// device plug-in assembly, Base loads it, and all go online and offline together.
		[Fact]
		public void EachDevicePlugInVersion_LoadsAndGoesOnline()
		{
			string strProject = Path.Combine(Path.GetTempPath(), "sboxm_netp_" + Guid.NewGuid().ToString("N")), strFamily = NewFamily();
			SboxDeviceStandIn[] aoDevices = PlugIns.Select((v, i) => StartDevice("127.0.0.7" + (4 + i), "Cam " + v, v, null)).ToArray();
			try
			{
				HostForm oHost = OpenHost(strProject, strFamily);
				DeviceManager oDeviceManager = oHost.Module.ActiveMultiSequenz.DeviceManager;
				foreach (SboxDeviceStandIn oDevice in aoDevices)
				{
					Device_NetworkProperties oProps = ByHand(oDevice);
					oDeviceManager.EnterEncodeDevicePassword("geheim", oProps, true);
					Assert.True(Add(oDeviceManager, oProps), oDevice.PlugInAssemblyName);
				}
				// going online runs each login script: it brings back the device plug-ins' removed translation tables
				foreach (string strTable in Directory.GetFiles(strFamily, "*.Device.IC.*.TranslationTable.xml")) File.Delete(strTable);
				bool bOnline = false;
				Assert.Empty(Answering(() => bOnline = oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true), Handlers()));
				Assert.True(bOnline);
				Assert.All(aoDevices, d => Assert.True(File.Exists(strFamily + d.PlugInAssemblyName + ".TranslationTable.xml")));
				Assert.Equal(eDeviceManager_NetworkState.Online, oDeviceManager.NetworkState);
				for (int i = 0; i < aoDevices.Length; i++)
				{
					IDevice itfDevice = oDeviceManager.DeviceFromIndex(i);
					Assert.Equal(aoDevices[i].PlugInAssemblyName, itfDevice.GetType().Assembly.GetName().Name);
					Assert.True(itfDevice.DeviceOnline);
					Assert.True(aoDevices[i].LoggedIn);
					Assert.Equal("Netz P", aoDevices[i].NetworkName);
				}
				Assert.True(oDeviceManager.SetNetworkOffline(true));
				Assert.All(aoDevices, d => Assert.False(d.LoggedIn));
				// saved and opened again, the restored devices go online too (V0101's restored parameter list is bound)
				Assert.Equal(0, oHost.Save());
				CloseHost(oHost);
				oHost = OpenHost(strProject, strFamily);
				oDeviceManager = oHost.Module.ActiveMultiSequenz.DeviceManager;
				Assert.Empty(Answering(() => bOnline = oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true), Handlers()));
				Assert.True(bOnline);
				Assert.All(aoDevices, d => Assert.True(d.LoggedIn));
				Assert.True(oDeviceManager.SetNetworkOffline(true));
				CloseHost(oHost);
			}
			finally
			{
				foreach (SboxDeviceStandIn oDevice in aoDevices) oDevice.Dispose();
			}
			Directory.Delete(strProject, true);
			Directory.Delete(strFamily, true);
		}

		// A device that stops answering raises the communication error; the network tab reconnects
		// the network once the device answers again.
		[Fact]
		public void CommunicationError_NetworkReconnectsWhenTheDeviceIsBack()
		{
			string strProject = Path.Combine(Path.GetTempPath(), "sboxm_netp_" + Guid.NewGuid().ToString("N")), strFamily = NewFamily();
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.77", "Cam R", "V0102", null))
			using (var oHost = new HostForm(strProject, strFamily, "Netz R"))
			{
				oHost.Show();	// OnLoad opens the plug-in; the network tab listens to the device manager
				Application.DoEvents();
				DeviceManager oDeviceManager = oHost.Module.ActiveMultiSequenz.DeviceManager;
				Device_NetworkProperties oProps = ByHand(oDevice);
				oDeviceManager.EnterEncodeDevicePassword("geheim", oProps, true);
				Assert.True(Add(oDeviceManager, oProps));
				// the host's toolbar button (MenuToolbarCtrl_Manager: online with CompareAndRequestUser)
				ToolStripButton oOnline = oHost.ToolBar.Commands.OfType<HostButtonCommand>().Single().Item;
				Answering(() => oOnline.PerformClick(), Handlers());
				Assert.Equal(eDeviceManager_NetworkState.Online, oDeviceManager.NetworkState);
				Assert.True(oOnline.Checked);

				oDevice.SetReachable(false);
				var oBack = new System.Threading.Thread(() => { System.Threading.Thread.Sleep(8000); oDevice.SetReachable(true); }) { IsBackground = true };
				oBack.Start();
				DateTime dtEnd = DateTime.Now.AddSeconds(60);
				Answering(() =>
				{
					while (DateTime.Now < dtEnd && oDeviceManager.ReconnectNetwork_AfterCommunicationError_Count == 0)
					{
						Application.DoEvents();
						System.Threading.Thread.Sleep(50);
					}
				}, Handlers());
				Assert.Equal(1, oDeviceManager.ReconnectNetwork_AfterCommunicationError_Count);
				Assert.Equal(eDeviceManager_NetworkState.Online, oDeviceManager.NetworkState);
				Assert.True(oDevice.LoggedIn);
				Answering(() => oOnline.PerformClick(), Handlers());
				Assert.False(oDevice.LoggedIn);
				Assert.False(oOnline.Checked);
				CloseHost(oHost);
			}
			Directory.Delete(strProject, true);
			Directory.Delete(strFamily, true);
		}
	}
}
