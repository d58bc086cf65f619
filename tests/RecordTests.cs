using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
	/// <summary>
	/// Recording (Record_ManagerCtrl → DeviceManager's record control worker → the devices' record
	/// commands) and the archiving that follows it, in the host stand-in's window against the device
	/// stand-in.
	/// </summary>
	public class RecordTests : IDisposable
	{
		private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "sboxm_record_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
		private readonly string m_strFamily, m_strProject;

		public RecordTests()
		{
			m_strFamily = NewFolder("family");
			m_strProject = NewFolder("project");
			// the family folder holds the translation tables and the device plug-in the login script names
			string strOutput = Path.GetDirectoryName(typeof(RecordTests).Assembly.Location);
			foreach (string strTable in Directory.GetFiles(strOutput, "*.TranslationTable.xml"))
				File.Copy(strTable, m_strFamily + Path.GetFileName(strTable));
			const string strPlugIn = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.dll";
			File.Copy(Path.Combine(strOutput, strPlugIn), m_strFamily + strPlugIn);
		}

		public void Dispose()
		{
			try { Directory.Delete(m_strFolder, true); } catch (IOException) { }
		}

		private string NewFolder(string strName)
		{
			string strPath = m_strFolder + strName + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(strPath);
			return strPath;
		}

		/// <summary>The host window shown (the module opens), the devices added by hand and the network online.</summary>
		private HostForm StartOnline(params SboxDeviceStandIn[] aoDevices)
		{
			HostForm oHost = StartHost(m_strProject, m_strFamily, "Netz R");
			DeviceManager oNetwork = oHost.Module.ActiveDeviceManager;
			foreach (SboxDeviceStandIn oDevice in aoDevices)
				Assert.True(AddByHand(oNetwork, oDevice));
			Assert.True(oNetwork.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true));
			Application.DoEvents();
			return oHost;
		}

		private static Record_ManagerCtrl RecordCtrl(PlugInModule_SBOX_M oModule)
		{
			oModule.TabCtrl_Manager.SelectTabPage_RecordManager();
			Application.DoEvents();
			return (Record_ManagerCtrl)oModule.TabCtrl_Manager.TabPage_RecordManager.Controls[0];
		}

		/// <summary>Runs the window's message loop until the condition holds (at most iMs).</summary>
		private static bool WaitFor(Func<bool> dgtCondition, int iMs)
		{
			Stopwatch oWatch = Stopwatch.StartNew();
			while (!dgtCondition())
			{
				if (oWatch.ElapsedMilliseconds > iMs) return false;
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			return true;
		}

		private static IList Frames(MultiSequenz oMultiSequenz, int iDevice)
		{
			return (IList)oMultiSequenz.SingleSequenzList[iDevice].SequenzDataList;
		}

		/// <summary>The texts of the recording tab's device status list: name, mode, status.</summary>
		private static string[] StatusRow(Record_ManagerCtrl oCtrl, int iRow)
		{
			ListView oList = Field<ListView>(oCtrl, "m_oLstViewDeviceStatusList");
			return oList.Items.Count > iRow ? oList.Items[iRow].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text).ToArray() : new string[0];
		}

		/// <summary>
		/// Immediate record with two devices: AUTOIN, AUTOON, the status pushed by -MAUTOST, AUTODT into each
		/// device's list; the record becomes an archive entry (list and tree) with the frames of both devices,
		/// and the project is saved after it. Idle, the mode and status columns read Inaktiv/Bereit (in English
		/// Inactive/Ready); with export after record, the next record is written as AVI.
		/// </summary>
		[Fact]
		public void ImmediateRecord_IsDownloadedFromBothDevicesArchivedAndSaved()
		{
			using (SboxDeviceStandIn oDevice1 = StartDevice("127.0.0.91", "Cam A", -1))
			using (SboxDeviceStandIn oDevice2 = StartDevice("127.0.0.92", "Cam B", -1))
			using (HostForm oHost = StartOnline(oDevice1, oDevice2))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				DeviceManager oNetwork = oModule.ActiveDeviceManager;
				Assert.False(File.Exists(m_strProject + "SBOx-M Network.sbop"));
				ClickToolBar(RecordCtrl(oModule), "m_oBtnStartRecordImmediate");
				Assert.True(WaitFor(() => oModule.MultiSequenzArchive.Count == 1, 10000), "not archived: " + oNetwork.RecordControl_RecordStatus);

				MultiSequenz oArchived = oModule.MultiSequenzArchive[0];
				Assert.Equal(2, oArchived.SingleSequenzList.Count);
				foreach (SboxDeviceStandIn oDevice in new[] { oDevice1, oDevice2 })
				{
					int iDevice = oArchived.SingleSequenzList.Cast<SingleSequenz>().ToList().FindIndex(o => o.Device.DeviceName == oDevice.DeviceName);
					Assert.True(oDevice.RecordedFrameCount > 0);
					Assert.Equal(oDevice.RecordedFrameCount, Frames(oArchived, iDevice).Count);
					Assert.Equal(new[] { "-CAUTOIN", "-CAUTOON", "-UAUTODT" }, oDevice.CommandsSeen.Where(c => c.StartsWith("-CAUTO") || c == "-UAUTODT").ToArray());
				}
				// the active sequence is emptied for the next record
				Assert.Equal(0, Frames(oModule.ActiveMultiSequenz, 0).Count);
				Assert.NotNull(oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oArchived));
				Assert.True(WaitFor(() => oNetwork.RecordControl_RecordStatus == eRecordControl_RecordStatus.Inactive, 3000));
				Assert.True(File.Exists(m_strProject + "SBOx-M Network.sbop"));

				// idle: the mode and status columns come from the translation table
				Record_ManagerCtrl oCtrl = RecordCtrl(oModule);
				Assert.True(WaitFor(() => StatusRow(oCtrl, 1).Skip(1).SequenceEqual(new[] { "Inaktiv", "Bereit" }), 3000), string.Join("|", StatusRow(oCtrl, 1)));
				// export after record: the next record is exported, not the entry selected before it
				string strOut = NewFolder("export");
				oModule.Preferences.ExportVideoPath = strOut.TrimEnd(Path.DirectorySeparatorChar);
				oModule.Preferences.ExportVideoName = "%R";
				oModule.Preferences.AutoExport = true;
				oModule.MultiSequenzArchive.SelectedMultiSequenz = oArchived;
				ClickToolBar(oCtrl, "m_oBtnStartRecordImmediate");
				Assert.True(WaitFor(() => oModule.MultiSequenzArchive.Count == 2 && Directory.GetFiles(strOut).Length > 0, 10000), "not archived: " + oNetwork.RecordControl_RecordStatus);
				Assert.Equal(new[] { oModule.MultiSequenzArchive[1].MultiSequenzName.Replace(':', '_').Replace('/', '_') + ".avi" }, Directory.GetFiles(strOut).Select(Path.GetFileName));
				Assert.True(WaitFor(() => oNetwork.RecordControl_RecordStatus == eRecordControl_RecordStatus.Inactive, 3000));
				oHost.SetLanguage("EN");
				Assert.True(WaitFor(() => StatusRow(oCtrl, 1).Skip(1).SequenceEqual(new[] { "Inactive", "Ready" }), 3000), string.Join("|", StatusRow(oCtrl, 1)));
				Assert.True(oNetwork.SetNetworkOffline(true));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Stop during a controlled record: the status list follows the device (waiting, then recording),
		/// the stop button is enabled once 5 s have passed since the initialization, and the stop ends the
		/// recording in the device (AUTOOF); what was taken is downloaded and archived.
		/// </summary>
		[Fact]
		public void Stop_DuringAControlledRecord_EndsItInTheDeviceAndArchivesWhatWasTaken()
		{
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.93", "Cam A", -1))
			using (HostForm oHost = StartOnline(oDevice))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				DeviceManager oNetwork = oModule.ActiveDeviceManager;
				// a record long enough to be stopped
				var oParameters = ((Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_Device)oNetwork.DeviceFromIndex(0)).Device_Parameters_Typed;
				oParameters.RecordDuration = 5000;
				Assert.True(oParameters.SendAllParameter());

				Record_ManagerCtrl oCtrl = RecordCtrl(oModule);
				ToolBarButton oStop = Field<ToolBarButton>(oCtrl, "m_oBtnStopRecord");
				ClickToolBar(oCtrl, "m_oBtnStartRecord");
				Assert.True(WaitFor(() => StatusRow(oCtrl, 0).LastOrDefault() == "Aufnahme wartend...", 5000));
				Assert.True(oStop.Enabled);
				WaitFor(() => DateTime.Now - oNetwork.RecordControl_InitializationDateTime > TimeSpan.FromSeconds(5.2), 6000);
				oDevice.Trigger();
				Assert.True(WaitFor(() => StatusRow(oCtrl, 0).LastOrDefault() == "Aufnahme...", 3000));
				Assert.True(oStop.Enabled);

				ClickToolBar(oCtrl, "m_oBtnStopRecord");
				Assert.True(WaitFor(() => oModule.MultiSequenzArchive.Count == 1, 8000), "not archived: " + oNetwork.RecordControl_RecordStatus);
				Assert.Contains("-CAUTOOF", oDevice.CommandsSeen);
				Assert.InRange(oDevice.RecordedFrameCount, 1, 49);	// 5 s at 10 frames/s would be 50
				Assert.Equal(oDevice.RecordedFrameCount, Frames(oModule.MultiSequenzArchive[0], 0).Count);
				Assert.True(oNetwork.SetNetworkOffline(true));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Live record: the frames come with -MAUTODT while the device records and are archived without a
		/// download; a manual download is not taken while recording, and once idle it stays disabled, since
		/// the streamed record has no data left on the device. The live view opened while recording shows live
		/// frames again once the record has ended.
		/// </summary>
		[Fact]
		public void LiveRecord_IsArchivedWithoutDownload_AndLeavesNothingToDownload()
		{
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.94", "Cam A", -1))
			using (HostForm oHost = StartOnline(oDevice))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				DeviceManager oNetwork = oModule.ActiveDeviceManager;
				Record_ManagerCtrl oCtrl = RecordCtrl(oModule);
				// the output page "Video-Ausgabe" shown and put away: no live view left, LIVEOF
				Zallevia.TORNETOR.Interfaces.Gui.ITabPage itfVideo = oHost.OutputTabs.TabPages.Single(p => p.Title == "Video-Ausgabe");
				oHost.OutputTabs.SelectedTab = itfVideo;
				oHost.OutputTabs.SelectedTab = oHost.OutputTabs.TabPages[0];
				Assert.True(WaitFor(() => !oDevice.LiveOn, 3000));
				ClickToolBar(oCtrl, "m_oBtnStartLiveRecord");
				Assert.True(WaitFor(() => oDevice.RecordStatus == SboxDeviceStandIn.StatusRecording, 5000));
				// asked while recording: nothing changes
				ClickToolBar(oCtrl, "m_oBtnManualDownload");
				Assert.Equal(eDevice_RecordMode.Live, oNetwork.RecordControl_RecordMode);
				// shown again while recording: no LIVEON yet
				oHost.OutputTabs.SelectedTab = itfVideo;
				Application.DoEvents();
				Assert.False(oDevice.LiveOn);
				int iLiveFrames = oDevice.LiveFramesSent;

				Assert.True(WaitFor(() => oModule.MultiSequenzArchive.Count == 1, 8000), "not archived: " + oNetwork.RecordControl_RecordStatus);
				Assert.True(oDevice.RecordedFrameCount > 0);
				Assert.Equal(oDevice.RecordedFrameCount, Frames(oModule.MultiSequenzArchive[0], 0).Count);
				Assert.DoesNotContain("-UAUTODT", oDevice.CommandsSeen);

				Assert.True(WaitFor(() => oNetwork.RecordControl_RecordStatus == eRecordControl_RecordStatus.Inactive, 3000));
				// the record has ended: LIVEON, and the live view shows the device's last frame
				IDevice_LiveCtrl itfLive = FindControl(itfVideo.Control, c => c is IDevice_LiveCtrl) as IDevice_LiveCtrl;
				Assert.True(WaitFor(() => oDevice.LiveFramesSent > iLiveFrames + 1 && Field<long>(itfLive, "m_lSequenzDataCounter") == oDevice.LastLiveFrameCounter, 3000), "no live frames after the record");
				// the streamed record is not offered again: no download, no empty archive entry
				Assert.False(WaitFor(() => Field<ToolBarButton>(oCtrl, "m_oBtnManualDownload").Enabled, 3000));
				Assert.Equal(1, oModule.MultiSequenzArchive.Count);
				Assert.True(oNetwork.SetNetworkOffline(true));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Monitoring mode with the information service on: every record is reported in the output window,
		/// appended to the log file and mailed with the device's first image as JPEG attachment (the file is
		/// removed afterwards). The archive limit then applies: delete the oldest entry, or stop monitoring
		/// with a warning.
		/// </summary>
		[Fact]
		public void Monitoring_ReportsEveryRecord_AndKeepsTheArchiveLimit()
		{
			using (SmtpSink oSmtp = new SmtpSink())
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.95", "Cam/A", 100))
			using (HostForm oHost = StartOnline(oDevice))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				DeviceManager oNetwork = oModule.ActiveDeviceManager;
				Preferences oPreferences = oModule.Preferences;
				oPreferences.RecordArchive_MaxNumArchives = 1;
				oPreferences.RecordArchive_MaxNumArchives_Action = 1;
				oPreferences.UserInformationServiceType = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.eUserInformationServiceType.Recorded;
				oPreferences.UserInformationService_WriteLogFile = true;
				oPreferences.UserInformationService_SendNotificationEMail = true;
				oPreferences.UserInformationService_NotificationEMailAddress = "operator@example.org";
				oPreferences.UserInformationService_NotificationEMailServer = "127.0.0.1:" + oSmtp.Port;
				Record_ManagerCtrl oCtrl = RecordCtrl(oModule);
				typeof(Record_ManagerCtrl).GetMethod("m_oMnuItmMonitoringMode_Auto_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oCtrl, new object[] { oCtrl, EventArgs.Empty });

				// two records: the second one pushes the first out of the archive
				Assert.True(WaitFor(() => oCtrl.RecordsDeletedOverAll == 1, 15000), "records: " + oCtrl.RecordsDoneOverAll);
				Assert.Equal(1, oModule.MultiSequenzArchive.Count);
				Assert.Equal(eDevice_RecordMode.Auto, oNetwork.RecordControl_MonitoringMode);

				string strMail = oSmtp.Mails.First();
				Assert.Contains("To: operator@example.org", strMail);
				Assert.Contains("Neu Aufnahme abgeschlossen", strMail);
				Assert.Contains("content-type: image/jpeg; name=Cam_A.jpg", strMail, StringComparison.OrdinalIgnoreCase);
				Assert.Contains("/9j/", strMail);	// base64 of the JPEG start FF D8 FF
				Assert.Empty(Directory.GetFiles(m_strProject, "*.jpg"));
				Assert.Equal(2, File.ReadAllText(m_strProject + "Information Service log.txt").Split(new[] { "Neu Aufnahme abgeschlossen" }, StringSplitOptions.None).Length - 1);
				Assert.Equal(2, oHost.OutputMessages.Count(m => m.sMessage.Contains("Neue Aufnahme steht im Aufnahmearchiv zur Verfügung")));

				// the next record beyond the limit stops the monitoring with a warning
				oPreferences.RecordArchive_MaxNumArchives_Action = 0;
				List<string> oBoxes = new List<string>();
				using (Timer oTimer = new Timer { Interval = 50 })
				{
					oTimer.Tick += delegate
					{
						foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
							if (oForm.Modal) { oBoxes.Add(oForm.Text); oForm.DialogResult = DialogResult.OK; }
					};
					oTimer.Start();
					Assert.True(WaitFor(() => oNetwork.RecordControl_MonitoringMode == eDevice_RecordMode.Inactive, 10000));
					WaitFor(() => oBoxes.Count > 0, 2000);
				}
				Assert.Equal(new[] { "Warnung" }, oBoxes);
				Assert.Equal(2, oModule.MultiSequenzArchive.Count);
				Assert.True(WaitFor(() => oNetwork.RecordControl_RecordStatus == eRecordControl_RecordStatus.Inactive, 3000));
				Assert.True(oNetwork.SetNetworkOffline(true));
				Assert.True(oHost.ClosePlugIn());
			}
		}
	}
}
