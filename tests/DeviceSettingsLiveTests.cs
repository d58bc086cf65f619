using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SBOX_M.Host;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;
using V0102 = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>Device settings (the device's tab) and live view (the output page "Video-Ausgabe"), each run from
	/// the host stand-in with device stand-ins on 127.0.0.16x added by hand and online.</summary>
	public class DeviceSettingsLiveTests
	{
		private const string Prefix = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.";

		/// <summary>The host stand-in shown with the module open, the stand-ins added by hand (as BaseTests) and online.</summary>
		private sealed class Session : IDisposable
		{
			public readonly string Folder;
			public readonly HostForm Host;
			public readonly SboxDeviceStandIn[] Devices;

			public Session(string strVersion, params string[] astrAddresses)
			{
				Folder = Path.Combine(Path.GetTempPath(), "sboxm_dsl_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
				string strFamily = Folder + "family" + Path.DirectorySeparatorChar;
				Directory.CreateDirectory(strFamily);
				string strOut = Path.GetDirectoryName(typeof(DeviceSettingsLiveTests).Assembly.Location) + Path.DirectorySeparatorChar;
				foreach (string strFile in new[] { "TranslationTable.xml", "Device.IC.V0100.dll", "Device.IC.V0101.dll", "Device.IC.V0102.dll",
					"Device.IC.V0100.TranslationTable.xml", "Device.IC.V0101.TranslationTable.xml", "Device.IC.V0102.TranslationTable.xml" })
					File.Copy(strOut + Prefix + strFile, strFamily + Prefix + strFile);
				Devices = astrAddresses.Select(a => new SboxDeviceStandIn(new SboxDeviceOptions { Address = IPAddress.Parse(a), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0,
					DeviceName = "Cam " + a.Substring(a.Length - 1), Password = "geheim", AutoTriggerMs = -1, ApplicationVersion = SboxDeviceOptions.ParseVersion(strVersion) })).ToArray();
				foreach (SboxDeviceStandIn oDevice in Devices) oDevice.Start();
				Host = new HostForm(Folder + "project", strFamily, "Netz");
				Host.Show();	// Load opens the plug-in
				Pump(200);
				Assert.True(Host.Module != null && !Host.Module.OpenPlugIn_ErrorFlag, "open failed: " + Host.OpenError);
				foreach (SboxDeviceStandIn oDevice in Devices)
					Assert.True(AddByHand(DeviceManager, oDevice));
				Assert.True(DeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true));
				Pump(200);
			}

			public DeviceManager DeviceManager { get { return Host.Module.ActiveDeviceManager; } }

			/// <summary>Selects the device's tab (Base SettingsCtrl holding the plug-in's controls) and returns its control of that type name.</summary>
			public Control SelectDeviceTab(int iDevice, string strControl)
			{
				TabControl oTabs = Host.Module.TabCtrl_Manager.PlugInTabCtrl;
				TabPage oTab = oTabs.TabPages.OfType<TabPage_DeviceSettings>().ElementAt(iDevice);
				oTabs.SelectedTab = oTab;
				Pump(300);
				Assert.IsType<SettingsCtrl>(oTab.Controls[0]);
				return Find(oTab, strControl);
			}

			public void Dispose()
			{
				try { Host.ClosePlugIn(); Host.Dispose(); }
				finally
				{
					foreach (SboxDeviceStandIn oDevice in Devices) oDevice.Dispose();
					try { Directory.Delete(Folder, true); } catch (IOException) { }
				}
			}
		}

		private static void Pump(int iMilliseconds)
		{
			DateTime oEnd = DateTime.Now.AddMilliseconds(iMilliseconds);
			while (DateTime.Now < oEnd) { Application.DoEvents(); Thread.Sleep(10); }
		}

		private static void WaitFor(Func<bool> fCondition, string strWhat)
		{
			DateTime oEnd = DateTime.Now.AddSeconds(10);
			while (!fCondition())
			{
				Assert.True(DateTime.Now < oEnd, "timed out: " + strWhat);
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		private static Control Find(Control oRoot, string strTypeName)
		{
			if (oRoot.GetType().Name == strTypeName) return oRoot;
			foreach (Control oChild in oRoot.Controls)
			{
				Control oFound = Find(oChild, strTypeName);
				if (oFound != null) return oFound;
			}
			return null;
		}

		private static object Call(object oObject, string strMethod, params object[] aoArgs)
		{
			for (Type t = oObject.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo oMethod = t.GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
				if (oMethod != null) return oMethod.Invoke(oObject, aoArgs);
			}
			throw new MissingMethodException(oObject.GetType().Name, strMethod);
		}

		/// <summary>Runs the action; the first modal form it shows is handed to act, later ones (message boxes) are
		/// answered with OK. Returns the captions of the forms shown.</summary>
		private static List<string> Answering(Action oAction, Action<Form> act = null)
		{
			List<string> oCaptions = new List<string>();
			using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				oTimer.Tick += delegate
				{
					Form oForm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !oCaptions.Contains(f.Text + "#" + f.GetHashCode()));
					if (oForm == null) return;
					oCaptions.Add(oForm.Text + "#" + oForm.GetHashCode());
					if (act != null && oCaptions.Count == 1) { oTimer.Stop(); act(oForm); oTimer.Start(); }
					else oForm.DialogResult = DialogResult.OK;
				};
				oTimer.Start();
				oAction();
			}
			return oCaptions.Select(s => s.Substring(0, s.LastIndexOf('#'))).ToList();
		}

		/// <summary>Types a value into a text box of the property control and leaves it (Validating, then Validated if not cancelled).</summary>
		private static List<string> Enter(Control oPropertyCtrl, string strTextBox, string strValue, out bool bTaken)
		{
			Field<TextBox>(oPropertyCtrl, strTextBox).Text = strValue;
			CancelEventArgs e = new CancelEventArgs();
			List<string> oBoxes = Answering(() => Call(oPropertyCtrl, strTextBox + "_Validating", oPropertyCtrl, e));
			bTaken = !e.Cancel;
			if (bTaken) oBoxes.AddRange(Answering(() => Call(oPropertyCtrl, strTextBox + "_Validated", oPropertyCtrl, EventArgs.Empty)));
			return oBoxes;
		}

		private static int Sent(SboxDeviceStandIn oDevice, string strCommand)
		{
			return oDevice.CommandsSeen.Count(c => c == strCommand);
		}

		[Fact]
		public void Settings_ParametersChangedInTheDeviceTab_AreWrittenReadBackAndKept_OutOfRangeIsRefused()
		{
			using (Session oSession = new Session("V0102", "127.0.0.161"))
			{
				SboxDeviceStandIn oDevice = oSession.Devices[0];
				Control oPropertyCtrl = oSession.SelectDeviceTab(0, "Device_PropertyCtrl");
				Assert.IsType<V0102.Device_PropertyCtrl>(oPropertyCtrl);
				TextBox oFrameRate = Field<TextBox>(oPropertyCtrl, "m_oTbFrameRate"), oExposure = Field<TextBox>(oPropertyCtrl, "m_oTbExposureTime");

				// the values and their ranges as read from the device (PARAM_)
				Assert.Equal(oDevice.GetParameter(0x2304).ToString(), oFrameRate.Text);
				Assert.Equal(oDevice.GetParameter(0x2305) + "-" + oDevice.GetParameter(0x2306), Field<Label>(oPropertyCtrl, "m_oLblFrameRate_Limit").Text);
				Assert.Equal(oDevice.GetParameter(0x2302) + "-" + oDevice.GetParameter(0x2303), Field<Label>(oPropertyCtrl, "m_oLblExposureTime_Limit").Text);

				// frame rate and exposure typed in: each written (-DPARAM_) and read back (-UPARAM_)
				bool bTaken;
				int iWritten = Sent(oDevice, "-DPARAM_"), iRead = Sent(oDevice, "-UPARAM_");
				Assert.Empty(Enter(oPropertyCtrl, "m_oTbFrameRate", "25", out bTaken));
				Assert.True(bTaken);
				Assert.Equal(25L, oDevice.GetParameter(0x2304));
				Assert.Empty(Enter(oPropertyCtrl, "m_oTbExposureTime", "2000", out bTaken));
				Assert.Equal(2000L, oDevice.GetParameter(0x2301));
				Assert.True(Sent(oDevice, "-DPARAM_") >= iWritten + 2 && Sent(oDevice, "-UPARAM_") >= iRead + 2);

				// above FrameRate_Max: the control's range check refuses it with an error box, resets the text, sends nothing
				iWritten = Sent(oDevice, "-DPARAM_");
				Assert.Equal(new[] { "Fehler" }, Enter(oPropertyCtrl, "m_oTbFrameRate", (oDevice.GetParameter(0x2306) + 1).ToString(), out bTaken));
				Assert.False(bTaken);
				Assert.Equal("25", oFrameRate.Text);
				Assert.Equal(iWritten, Sent(oDevice, "-DPARAM_"));
				Assert.Equal(25L, oDevice.GetParameter(0x2304));

				// offline and online again: the values are still shown
				Assert.True(oSession.DeviceManager.SetNetworkOffline(true));
				Assert.True(oSession.DeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true));
				Pump(300);
				Assert.Equal("25", oFrameRate.Text);
				Assert.Equal("2000", oExposure.Text);
			}
		}

		[Fact]
		public void Settings_CalibrateGivesTheMaximumDuration_NameAndIdentifyReachTheDevice_ReadOnlyWhileRecording()
		{
			using (Session oSession = new Session("V0102", "127.0.0.162"))
			{
				SboxDeviceStandIn oDevice = oSession.Devices[0];
				Control oPropertyCtrl = oSession.SelectDeviceTab(0, "Device_PropertyCtrl");
				V0102.Device_Device oDeviceV0102 = (V0102.Device_Device)oSession.DeviceManager.DeviceFromIndex(0);

				// "Ermitteln...": start (CALIBR 1) and stop (CALIBR 0), then AUTOST gives the maximum record duration
				string strResult = null;
				Answering(() => Call(oPropertyCtrl, "m_oBtnCalibrate_Click", oPropertyCtrl, EventArgs.Empty), f =>
				{
					Assert.IsType<V0102.Device_Calibrate_Dlg>(f);
					Field<Button>(f, "m_oBtnCalibrate").PerformClick();
					Field<Button>(f, "m_oBtnCalibrate").PerformClick();
					strResult = Field<Label>(f, "m_oLblCalibrationResult").Text;
					Field<Button>(f, "m_oBtnOKClose").PerformClick();
				});
				Assert.Equal(2, Sent(oDevice, "-CCALIBR"));
				// the stand-in: record memory over the measured frame size, times the frame interval (100 ms at 10 fps)
				double dMax = oDeviceV0102.RecordStatus_RecordDuration_Max.TotalMilliseconds;
				Assert.True(dMax > 0 && dMax % 100 == 0, "max " + dMax);
				Assert.Equal(dMax.ToString(), strResult);
				Assert.Equal(strResult, Field<Label>(oPropertyCtrl, "m_oLblRecordDuration_Limit_Calibration").Text);

				// the name dialog: identify (LEDTST), new name written (APPDAT) and read back
				bool bChanged = false;
				Answering(() => bChanged = oDeviceV0102.ChangeDeviceName(), f =>
				{
					Field<TextBox>(f, "m_oTbDeviceName").Text = "Cam Z";
					Field<Button>(f, "m_oBtnIdentify").PerformClick();
					Field<Button>(f, "m_oBtnOKClose").PerformClick();
				});
				Assert.True(bChanged);
				Assert.Equal(1, oDevice.LedTestCount);
				Assert.Equal("Cam Z", oDevice.DeviceName);
				Assert.Equal("Cam Z", oDeviceV0102.DeviceName);

				// while recording the parameters are read-only
				TextBox oFrameRate = Field<TextBox>(oPropertyCtrl, "m_oTbFrameRate");
				Assert.True(oFrameRate.Enabled);
				Assert.True(oDeviceV0102.InitializeRecord(eDevice_RecordMode.Immediate, IPAddress.Loopback));
				Assert.True(oDeviceV0102.StartRecord(eDevice_RecordMode.Immediate));
				WaitFor(() => !oFrameRate.Enabled, "read-only while recording");
				Assert.False(Field<Button>(oPropertyCtrl, "m_oBtnCalibrate").Enabled);
				Assert.True(oDeviceV0102.AbortRecord());
				WaitFor(() => oFrameRate.Enabled, "editable after the recording");
			}
		}

		[Fact]
		public void Live_OutputPageHoldsOneLiveViewPerDevice_ShowingTheLastFrame_LiveOnWhileShown()
		{
			using (Session oSession = new Session("V0102", "127.0.0.163", "127.0.0.164"))
			{
				Zallevia.TORNETOR.Interfaces.Gui.ITabPage itfPage = oSession.Host.OutputTabs.TabPages.Single(p => p.Title == "Video-Ausgabe");
				oSession.Host.OutputTabs.SelectedTab = itfPage;
				Pump(300);
				OutputPage oOutputPage = (OutputPage)Find(itfPage.Control, "OutputPage");
				List<IDevice_LiveCtrl> oLiveCtrls = Field<Panel>(oOutputPage, "m_oPnlLiveCtrls_AllDevices").Controls.OfType<IDevice_LiveCtrl>().ToList();

				// one live view per device, each made by its device plug-in (IDevice.GetNewLiveCtrl)
				Assert.Equal(2, oLiveCtrls.Count);
				for (int i = 0; i < 2; i++)
				{
					IDevice itfDevice = oSession.DeviceManager.DeviceFromIndex(i);
					SboxDeviceStandIn oDevice = oSession.Devices[i];
					IDevice_LiveCtrl itfLive = oLiveCtrls.Single(c => c.Device == itfDevice);
					Assert.IsType<V0102.Device_LiveCtrl>(itfLive);
					Assert.True(oDevice.LiveOn);
					// the stand-in's frames (-MLIVEDT) are decoded and the last one is shown
					WaitFor(() => oDevice.LiveFramesSent >= 2 && Field<long>(itfLive, "m_lSequenzDataCounter") == oDevice.LastLiveFrameCounter, "last frame shown");
					Image oShown = Field<PictureBox>(itfLive, "m_oImageCtrl").Image;
					V0102.Device_SequenzData oLast = (V0102.Device_SequenzData)itfDevice.Live_SequenzDataList[itfDevice.Live_SequenzDataList.Count - 1];
					Assert.Equal(new Size((int)(oLast.ImageFormat & 0xFFFF), (int)(oLast.ImageFormat >> 16)), oShown.Size);
				}

				// the output page put away (the device tabs are not shown): LIVEOF
				oSession.Host.OutputTabs.SelectedTab = oSession.Host.OutputTabs.TabPages[0];
				WaitFor(() => !oSession.Devices[0].LiveOn && !oSession.Devices[1].LiveOn, "LIVEOF");
			}
		}

		[Theory]
		[InlineData("V0100", "127.0.0.165")]
		[InlineData("V0101", "127.0.0.166")]
		[InlineData("V0102", "127.0.0.167")]
		public void Live_DeviceTabShowsCounterTimeIOAndHistogram_MirrorsAndSavesTheFrame(string strVersion, string strAddress)
		{
			using (Session oSession = new Session(strVersion, strAddress))
			{
				SboxDeviceStandIn oDevice = oSession.Devices[0];
				IDevice itfDevice = oSession.DeviceManager.DeviceFromIndex(0);
				Assert.Equal(Prefix + "Device.IC." + strVersion, itfDevice.GetType().Assembly.GetName().Name);
				Control oLiveCtrl = oSession.SelectDeviceTab(0, "Device_LiveCtrl");
				Assert.Same(itfDevice, ((IDevice_LiveCtrl)oLiveCtrl).Device);
				WaitFor(() => oDevice.LiveFramesSent >= 2 && Field<long>(oLiveCtrl, "m_lSequenzDataCounter") == oDevice.LastLiveFrameCounter, "last frame shown");

				// status list: frame counter and time; IO list: the frame's IO entries with their values
				ListView oStatus = Field<ListView>(oLiveCtrl, "m_oLstVStatus"), oIO = Field<ListView>(oLiveCtrl, "m_oLstVIOList");
				WaitFor(() => oStatus.Items.Count == 2 && oStatus.Items[0].SubItems[1].Text == Field<long>(oLiveCtrl, "m_lSequenzDataCounter").ToString(), "counter in the status list");
				Assert.True(oStatus.Items[1].SubItems[1].Text.Length > 10);
				Assert.Equal(2, oIO.Items.Count);
				Assert.Equal(oDevice.GetParameter(0x2301).ToString(), oIO.Items[1].SubItems[1].Text);	// the stand-in reports its exposure

				// the histogram follows the image: one count per pixel
				Field<CheckBox>(oLiveCtrl, "m_oChBDisplayHistogram").Checked = true;
				Pump(300);
				Size oSize = Field<PictureBox>(oLiveCtrl, "m_oImageCtrl").Image.Size;
				Assert.Equal(oSize.Width * oSize.Height, Field<int[]>(Field<Control>(oLiveCtrl, "m_oHistogram_Ctrl"), "m_iaHistogramValues").Sum());

				// "Spiegeln X": the shown image is the mirror image of the one before
				Bitmap oBefore = new Bitmap(Field<PictureBox>(oLiveCtrl, "m_oImageCtrl").Image);
				long lCounter = Field<long>(oLiveCtrl, "m_lSequenzDataCounter");
				Field<ComboBox>(oLiveCtrl, "m_oCmBImageProcess").SelectedIndex = (int)eImageProcess.RotateNoneFlipX;
				Assert.Equal(eImageProcess.RotateNoneFlipX, itfDevice.Live_SequenzDataList.DisplayImage_Process);
				WaitFor(() => Field<long>(oLiveCtrl, "m_lSequenzDataCounter") > lCounter, "next frame");
				Pump(100);
				Bitmap oAfter = new Bitmap(Field<PictureBox>(oLiveCtrl, "m_oImageCtrl").Image);
				int iSame = 0, iMirrored = 0;
				for (int y = 0; y < oBefore.Height; y += 4)
					for (int x = 0; x < oBefore.Width; x += 4)
					{
						if (Math.Abs(oBefore.GetPixel(x, y).R - oAfter.GetPixel(x, y).R) > 40) iSame++;
						if (Math.Abs(oBefore.GetPixel(oBefore.Width - 1 - x, y).R - oAfter.GetPixel(x, y).R) > 40) iMirrored++;
					}
				Assert.True(iMirrored * 5 < iSame, "differs from the mirrored image in " + iMirrored + ", from the unmirrored in " + iSame);
				Field<ComboBox>(oLiveCtrl, "m_oCmBImageProcess").SelectedIndex = 0;

				// "Bild speichern": the current frame, to a file that opens as the same image
				string strFile = oSession.Folder + "saved.jpg", strDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
				Bitmap oFrame = null;
				Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", oSession.Folder);	// the folder Mono's file dialog starts in
				try
				{
					Answering(() => Call(oLiveCtrl, "m_oMnuItem_SaveImage_Click", oLiveCtrl, EventArgs.Empty), f =>
					{
						ISequenzDataList itfLive = itfDevice.Live_SequenzDataList;
						oFrame = (Bitmap)itfLive[itfLive.Count - 1].GetType().GetProperty("Image").GetValue(itfLive[itfLive.Count - 1]);
						ComboBox oName = f.Controls.OfType<ComboBox>().Single(c => c.Text.EndsWith(".jpg"));
						Assert.Contains(oDevice.DeviceName, oName.Text);
						oName.Text = strFile;
						f.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
					});
				}
				finally { Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", strDesktop); }
				using (Bitmap oSaved = new Bitmap(strFile))
				{
					Assert.Equal(oFrame.Size, oSaved.Size);
					long lDiff = 0, lCount = 0;
					for (int y = 0; y < oSaved.Height; y += 4)
						for (int x = 0; x < oSaved.Width; x += 4, lCount++)
							lDiff += Math.Abs(oSaved.GetPixel(x, y).R - oFrame.GetPixel(x, y).R);
					Assert.True(lDiff / lCount < 8, "mean difference " + lDiff / lCount);
				}

				// Language → English: the live view from its device plug-in's shipped table, the network tab from the module's
				oSession.Host.SetLanguage("EN");
				Assert.Equal("Display:", Field<Label>(oLiveCtrl, "m_oLblVideoDisplay").Text);
				// the refilled display choices still show the current one ("Original", logarithmic)
				Assert.Equal(0, Field<ComboBox>(oLiveCtrl, "m_oCmBImageProcess").SelectedIndex);
				Assert.Equal(4, Field<ComboBox>(oLiveCtrl, "m_oCmbBHistogramScale").SelectedIndex);
				Assert.Equal("Camera network", oSession.Host.Module.TabCtrl_Manager.PlugInTabCtrl.TabPages[0].Text);
				Pump(200);	// the network list's device status, once the device's table has changed language too
				Assert.Equal("Ready", Field<ListView>(FindControl(oSession.Host.Module.TabCtrl_Manager.PlugInTabCtrl, c => c is Device_NetworkCtrl), "m_oLstVDeviceList").Items[0].SubItems[2].Text);
			}
		}

		[Fact]
		public void Settings_ChangedOnTheIOTab_LeaveTheInternalLightingOfTheVideoTabAsItIs()
		{
			using (Session oSession = new Session("V0102", "127.0.0.168"))
			{
				SboxDeviceStandIn oDevice = oSession.Devices[0];
				V0102.Device_Device oDeviceV0102 = (V0102.Device_Device)oSession.DeviceManager.DeviceFromIndex(0);
				Control oPropertyCtrl = oSession.SelectDeviceTab(0, "Device_PropertyCtrl");
				// a camera with internal lighting, set to "immer ein" (LightCtrl 1)
				oDeviceV0102.Device_Parameters_Typed.LightCtrl = 1;
				Assert.True(oDeviceV0102.Device_Parameters_Typed.SendAllParameter());
				((V0102.Device_PropertyCtrl)oPropertyCtrl).UpdateData(false);
				Assert.Equal(1, Field<ComboBox>(oPropertyCtrl, "m_oCmBLightCtrl").SelectedIndex);

				// the trigger input chosen on the I/O tab is written; the lighting stays on
				TabControl oTabs = Field<TabControl>(oPropertyCtrl, "m_oPropertyTabCtrl");
				oTabs.SelectedTab = Field<TabPage>(oPropertyCtrl, "m_oPropTab_IOSettings");
				Pump(200);
				ComboBox oTriggerInput = Field<ComboBox>(oPropertyCtrl, "m_oCmBTriggerInput");
				oTriggerInput.SelectedIndex = oTriggerInput.SelectedIndex == 1 ? 3 : 1;
				Pump(200);
				Assert.Equal((long)oTriggerInput.SelectedIndex, oDevice.GetParameter(0x2501));
				Assert.Equal(1L, oDevice.GetParameter(0x230D));
			}
		}

		[Fact]
		public void Settings_CalibrationDialogClosedWhileCalibrating_StopsTheCalibration()
		{
			using (Session oSession = new Session("V0102", "127.0.0.169"))
			{
				SboxDeviceStandIn oDevice = oSession.Devices[0];
				Control oPropertyCtrl = oSession.SelectDeviceTab(0, "Device_PropertyCtrl");
				// "Kalibrierung starten" (CALIBR 1), then the dialog closed: CALIBR 0 ends the calibration
				Answering(() => Call(oPropertyCtrl, "m_oBtnCalibrate_Click", oPropertyCtrl, EventArgs.Empty), f =>
				{
					Field<Button>(f, "m_oBtnCalibrate").PerformClick();
					f.Close();
				});
				Assert.Equal(2, Sent(oDevice, "-CCALIBR"));
			}
		}
	}
}
