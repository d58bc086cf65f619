extern alias V0101asm;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SBOX_M.Host;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Dialogs;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;
using V0101 = V0101asm::Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>
	/// Playing back (Play_ManagerCtrl) and exporting (ExportProperties_Dlg) an archived recording of
	/// two devices in the module opened by the host stand-in.
	/// </summary>
	public class PlaybackExportTests : IDisposable
	{
		private static readonly DateTime Start = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Local);
		private readonly string m_strProject = NewFolder("play_project"), m_strFamily = NewFolder("play_family");
		private readonly CultureInfo m_oCulture = Thread.CurrentThread.CurrentCulture;

		public PlaybackExportTests()
		{
			// the family folder holds the plug-in's and the device plug-ins' translation tables
			foreach (string strTable in Directory.GetFiles(Path.GetDirectoryName(typeof(PlaybackExportTests).Assembly.Location), "*.TranslationTable.xml"))
				File.Copy(strTable, m_strFamily + Path.GetFileName(strTable));
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}

		public void Dispose()
		{
			Thread.CurrentThread.CurrentCulture = m_oCulture;
			foreach (string strFolder in new[] { m_strProject, m_strFamily })
				try { Directory.Delete(strFolder, true); } catch (IOException) { }
		}

		/// <summary>
		/// Steps forward and back through the recording with the player's buttons: each device's
		/// view shows the frame counter at the cursor; the five time formats; start and stop marker
		/// set on the time bar, cut to them; resync on the trigger lines both devices up; the export at a backward
		/// player speed is a backward one.
		/// </summary>
		[Fact]
		public void Playback_StepsShowEachDevicesFrame_AndTheCutKeepsTheMarkedRange()
		{
			using (HostForm oHost = OpenHost())
			{
				MultiSequenz oRecord = ArchiveRecording(oHost.Module);
				oHost.TreeView.SelectedNode = oHost.Module.TreeCtrl_Manager.GetTreeNode_RecordArchive(oRecord);
				Application.DoEvents();
				Play_ManagerCtrl oPlay = (Play_ManagerCtrl)oRecord.Play_ManagerCtrl;	// on the record's archive tab
				Assert.True(oPlay.Visible);
				Time_RangePosition_Ctrl oBar = Field<Time_RangePosition_Ctrl>(oPlay, "m_oPlayerRangePos");

				Assert.Equal(new[] { "100", "200" }, Counters(oPlay));
				// "Spiegeln X" for A, then Language → English: A's recording stays mirrored, and each refilled display
				// choice (the player's and the output page's views) shows its recording's
				IDevice_PlayerCtrl itfPlayerA = Descendants(oPlay).OfType<IDevice_PlayerCtrl>().Single(c => c.Device.DeviceName == "Cam A");
				Field<ComboBox>(itfPlayerA, "m_oCmBImageProcess").SelectedIndex = (int)eImageProcess.RotateNoneFlipX;
				oHost.SetLanguage("EN");
				Assert.Equal(eImageProcess.RotateNoneFlipX, itfPlayerA.Device.Record_SequenzDataList.DisplayImage_Process);
				Assert.All(Descendants(oHost).OfType<IDevice_PlayerCtrl>(), c => Assert.Equal((int)c.Device.Record_SequenzDataList.DisplayImage_Process, Field<ComboBox>(c, "m_oCmBImageProcess").SelectedIndex));
				Field<ComboBox>(itfPlayerA, "m_oCmBImageProcess").SelectedIndex = 0;
				string[][] aastrSteps = { new[] { "100", "200" }, new[] { "101", "200" }, new[] { "101", "201" }, new[] { "102", "201" } };
				foreach (string[] astrExpected in aastrSteps)
				{
					Press(oPlay, "m_oBtnForward");
					Assert.Equal(astrExpected, Counters(oPlay));
				}
				Press(oPlay, "m_oBtnBackward");
				Press(oPlay, "m_oBtnBackward");
				Assert.Equal(new[] { "101", "200" }, Counters(oPlay));
				Assert.Equal(Start.AddMilliseconds(200), oRecord.Play_CurrentTime);

				// the time formats of the combo box, the last one relative to the zero marker
				ComboBox oTimeFormat = Field<ComboBox>(oPlay, "m_oCoBDisplayType_Time");
				string[] astrFormats = { "12/13/2026 10:00:00.200000", "10:00:00.200000", "..:00.200000", "..:0.200000", "..:0.150000" };
				for (int i = 0; i < 5; i++)
				{
					oTimeFormat.SelectedIndex = i;
					if (i == 4) { oBar.Marker = Start.AddMilliseconds(50); oBar.OnMarkerChanged(EventArgs.Empty); }
					Assert.Equal(astrFormats[i], oBar.FormatDateTime(oBar.Value, oBar.DisplayType_Time));
				}
				Assert.Equal(Start.AddMilliseconds(50), oRecord.Play_MarkerTime);

				// markers at 0.2 s and 0.6 s, cut: A keeps 0.2/0.4/0.6, B keeps 0.25/0.45
				oBar.RangeMinimum = Start.AddMilliseconds(200); oBar.OnMinRangeChanged(EventArgs.Empty);
				oBar.RangeMaximum = Start.AddMilliseconds(600); oBar.OnMaxRangeChanged(EventArgs.Empty);
				Field<MenuItem>(oPlay, "m_oMnuItmRecordCut").PerformClick();
				Assert.Equal(new[] { 3, 2 }, oRecord.SingleSequenzList.Cast<SingleSequenz>().Select(s => ((ICollection)s.SequenzDataList).Count));
				Assert.Equal(Start.AddMilliseconds(200), oBar.TotalMinimum);

				// B's trigger came 50 ms later: after the resync both devices step together
				Field<MenuItem>(oPlay, "m_oMnuItmRecordResyncTrigger").PerformClick();
				Press(oPlay, "m_oBtnStopPlay");
				Assert.Equal(new[] { "101", "201" }, Counters(oPlay));
				Press(oPlay, "m_oBtnForward");
				Assert.Equal(new[] { "102", "202" }, Counters(oPlay));
				Assert.Equal(Start.AddMilliseconds(400), oRecord.Play_CurrentTime);

				// the player's export at a backward speed: the dialog takes the player's speed as backwards
				TrackBar oSpeed = Field<TrackBar>(oPlay, "m_oTrbSpeed");
				oSpeed.Value = -50;
				Invoke(oPlay, "m_oTrbSpeed_Scroll", oSpeed, EventArgs.Empty);
				bool bBackwards = false;
				Answering(() => Press(oPlay, "m_oBtnExportRecord"), DialogResult.Cancel, f => { bBackwards = Field<CheckBox>(f, "m_oChbExportVideo_Backwards").Checked; f.DialogResult = DialogResult.Cancel; });
				Assert.True(bBackwards);
				CloseHost(oHost);
			}
		}

		/// <summary>
		/// The archive's export (ExportProperties_Dlg with the settings from the preferences) of the
		/// record open in the player, marked range 0.2 s .. 0.6 s at speed 1 and 25 frames/s: an
		/// uncompressed AVI of 320x240 with 11 frames; and the 5 recorded images in the range as PNG
		/// files of their own size.
		/// </summary>
		[Fact]
		public void Export_AviHasAFramePerStepBetweenTheMarkers_AndThePngsAreTheRecordedImages()
		{
			using (HostForm oHost = OpenHost())
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				MultiSequenz oRecord = ArchiveRecording(oModule);
				oRecord.Play_StartTime = Start.AddMilliseconds(200);
				oRecord.Play_StopTime = Start.AddMilliseconds(600);
				string strOut = m_strProject + "export";
				Directory.CreateDirectory(strOut);
				Preferences oPreferences = oModule.Preferences;
				oPreferences.ExportVideoPath = strOut;
				oPreferences.ExportVideoName = "%R";
				oPreferences.ExportVideo_Speed = 1;
				oPreferences.ExportVideo_ImageSize = 1;
				oPreferences.ExportImagesPath = strOut;
				oPreferences.ExportImagesName = "%N %C";
				oPreferences.ExportImages_Format = 3;

				// the record is open in the player: its device views draw from the lists the export reads
				oHost.TreeView.SelectedNode = oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oRecord);
				Application.DoEvents();
				using (ExportProperties_Dlg oDlg = new ExportProperties_Dlg(oModule, oRecord, false, false, 0))
				{
					Assert.Equal(0, oDlg.Export_Video());
					Assert.Equal(0, oDlg.Export_Images());
				}

				byte[] baAvi = File.ReadAllBytes(Path.Combine(strOut, "Zwei Kameras.avi"));
				Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(baAvi, 0, 4));
				Assert.Equal(40000, BitConverter.ToInt32(baAvi, 32));	// µs per frame
				Assert.Equal(11, BitConverter.ToInt32(baAvi, 48));		// total frames
				Assert.Equal(320, BitConverter.ToInt32(baAvi, 64));
				Assert.Equal(240, BitConverter.ToInt32(baAvi, 68));

				string[] astrImages = { "Cam A 101", "Cam A 102", "Cam A 103", "Cam B 201", "Cam B 202" };
				Assert.Equal(astrImages, Directory.GetFiles(strOut, "*.png").Select(Path.GetFileNameWithoutExtension).OrderBy(s => s));
				foreach (string strImage in astrImages)
					using (Bitmap oImage = new Bitmap(Path.Combine(strOut, strImage + ".png")))
					{
						Assert.Equal(ImageFormat.Png, oImage.RawFormat);
						Assert.Equal(new Size(strImage.StartsWith("Cam A") ? 64 : 72, 48), oImage.Size);
					}
				CloseHost(oHost);
			}
		}

		/// <summary>
		/// Dragging the start marker of the time bar with the mouse: Pos2Range turns the pixel into
		/// the time, the repaint's Range2Pos puts the marker back on the same pixel, and
		/// MinRangeChanged reports it.
		/// </summary>
		[Fact]
		public void TimeBar_DraggedStartMarker_GivesTheTimeOfItsPixel()
		{
			using (Form oForm = new Form { ClientSize = new Size(400, 80) })
			{
				Time_RangePosition_Ctrl oBar = new Time_RangePosition_Ctrl { Dock = DockStyle.Top, Height = 64, Orientation = Time_RangePosition_Ctrl.eRangeBarOrientation.horizontal };
				oForm.Controls.Add(oBar);
				oForm.Show();
				Application.DoEvents();
				oBar.Refresh();	// the paint places the bar's ends and handles
				int iPixelMin = Field<int>(oBar, "m_iPixelPos_Min"), iPixelMax = Field<int>(oBar, "m_iPixelPos_Max");
				oBar.TotalMaximum = Start.AddMilliseconds(10 * (iPixelMax - iPixelMin));	// 10 ms per pixel
				oBar.TotalMinimum = Start;
				oBar.RangeMaximum = oBar.TotalMaximum;
				int iChanged = 0;
				oBar.MinRangeChanged += delegate { iChanged++; };

				Point oHandle = Field<Point[]>(oBar, "m_oaLeftRangeShape")[0];
				Mouse(oBar, "OnMouseDown", oHandle.X + 5, oHandle.Y + 1);
				Mouse(oBar, "OnMouseMove", iPixelMin + 100, oHandle.Y + 1);
				Mouse(oBar, "OnMouseUp", iPixelMin + 100, oHandle.Y + 1);

				Assert.Equal(1, iChanged);
				Assert.Equal(Start.AddMilliseconds(1000), oBar.RangeMinimum);
				Assert.Equal(iPixelMin + 100, Field<int>(oBar, "m_iMinRangePixelPos"));
				Assert.Equal(Start.AddMilliseconds(1000), oBar.Value);	// the cursor is pushed along
			}
		}

		/// <summary>
		/// The start marker, picked with the mouse and stepped with '+' past the cursor and the end
		/// marker: both are pushed along to it, and MaxRangeChanged reports the moved end marker.
		/// </summary>
		[Fact]
		public void TimeBar_StartMarkerSteppedPastTheEndMarker_PushesCursorAndEndMarker()
		{
			using (Form oForm = new Form { ClientSize = new Size(400, 80) })
			{
				Time_RangePosition_Ctrl oBar = new Time_RangePosition_Ctrl { Dock = DockStyle.Top, Height = 64, Orientation = Time_RangePosition_Ctrl.eRangeBarOrientation.horizontal };
				oForm.Controls.Add(oBar);
				oForm.Show();
				Application.DoEvents();
				oBar.TotalMaximum = Start.AddSeconds(10);
				oBar.TotalMinimum = Start;
				oBar.RangeMaximum = Start.AddSeconds(1);
				oBar.Value = Start.AddMilliseconds(500);
				oBar.TimeSpan_ScrollStep = TimeSpan.FromSeconds(2);
				int iMaxChanged = 0;
				oBar.MaxRangeChanged += delegate { iMaxChanged++; };

				Point oHandle = Field<Point[]>(oBar, "m_oaLeftRangeShape")[0];
				Mouse(oBar, "OnMouseDown", oHandle.X + 5, oHandle.Y + 1);
				Mouse(oBar, "OnMouseUp", oHandle.X + 5, oHandle.Y + 1);
				typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oBar, new object[] { new KeyPressEventArgs('+') });
				typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oBar, new object[] { new KeyEventArgs(Keys.Add) });

				Assert.Equal(Start.AddSeconds(2), oBar.RangeMinimum);
				Assert.Equal(Start.AddSeconds(2), oBar.RangeMaximum);
				Assert.Equal(Start.AddSeconds(2), oBar.Value);
				Assert.Equal(1, iMaxChanged);
			}
		}

		/// <summary>A speed that is not a number is refused with an error box; the old speed comes back.</summary>
		[Fact]
		public void ExportSpeed_NotANumber_IsRefusedAndTheOldValueComesBack()
		{
			using (HostForm oHost = OpenHost())
			{
				using (ExportProperties_Dlg oDlg = new ExportProperties_Dlg(oHost.Module, null, false, false, 0))
				{
					oDlg.Show();
					TextBox oSpeed = Field<TextBox>(oDlg, "m_oTbExportVideo_Speed");
					oSpeed.Text = "schnell";
					CancelEventArgs oArgs = new CancelEventArgs();
					Assert.Equal(new[] { "Fehler" }, Answering(() => Invoke(oDlg, "m_oTbExportVideo_Speed_Validating", oSpeed, oArgs)));
					Assert.True(oArgs.Cancel);
					Assert.Equal("100", oSpeed.Text);
					Assert.Equal(100d, oDlg.ExportVideo_Speed);
				}
				CloseHost(oHost);
			}
		}

		private HostForm OpenHost()
		{
			HostForm oHost = new HostForm(m_strProject, m_strFamily, "Netz W");
			oHost.Show();	// its Load opens the plug-in
			Application.DoEvents();
			Assert.True(oHost.Module != null && oHost.OpenError == null && !oHost.Module.OpenPlugIn_ErrorFlag, "open failed: " + oHost.OpenError);
			return oHost;
		}

		private static void CloseHost(HostForm oHost)
		{
			Assert.Equal(0, oHost.Save());
			Assert.True(oHost.ClosePlugIn());
		}

		/// <summary>
		/// A recording of the devices "Cam A" and "Cam B" (V0101), built as the module's .sbor import
		/// does, archived with its tree node like an import: 5 frames each, 200 ms apart, taken
		/// 100 ms before their trigger; A's counters 100.., from 0 ms, 64x48; B's 200.., from 50 ms, 72x48.
		/// </summary>
		internal static MultiSequenz ArchiveRecording(PlugInModule_SBOX_M oModule)
		{
			MultiSequenz oRecord = new MultiSequenz(oModule);
			oRecord.MultiSequenzName = "Zwei Kameras";
			for (int iDevice = 0; iDevice < 2; iDevice++)
			{
				V0101.Device_Device oDevice = new V0101.Device_Device();
				Device_NetworkProperties oProperties = new Device_NetworkProperties();
				oProperties.SetDeviceName(iDevice == 0 ? "Cam A" : "Cam B");
				oDevice.CopyFrom(oProperties);
				V0101.Device_SequenzDataList oList = new V0101.Device_SequenzDataList();
				SingleSequenz oSingleSequenz = new SingleSequenz(oRecord, new V0101.Device_PlugInManager(), oDevice, oList);
				oList.Initialize(oSingleSequenz, oDevice);
				oList.SequenzDataListFile_SetUsage(true, oModule.UseTempFileFolder);
				oRecord.SingleSequenzList.Add(oSingleSequenz);
				oRecord.Initialize(oModule, false);

				MemoryStream oFrames = new MemoryStream();
				for (int i = 0; i < 5; i++)
				{
					byte[] baFrame = Frame(100 * (iDevice + 1) + i, Start.AddMilliseconds(200 * i + 50 * iDevice), TimeSpan.FromMilliseconds(200), TimeSpan.FromMilliseconds(-100), 64 + 8 * iDevice, 48, 80, V0101Tests.Jpeg(64 + 8 * iDevice, 48));
					oFrames.Write(baFrame, 0, baFrame.Length);
				}
				Assert.True(oList.AppendData(oFrames.ToArray()));
			}
			oModule.MultiSequenzArchive.Add(oRecord);
			oModule.AddArchiveRecordControls(oRecord, false);
			return oRecord;
		}

		/// <summary>The frame counter each device's player view shows (its status list's first row), by device name.</summary>
		private static string[] Counters(Control oPlay)
		{
			return Descendants(oPlay).OfType<IDevice_PlayerCtrl>()
				.OrderBy(c => c.Device.DeviceName)
				.Select(c => Field<ListView>(c, "m_oLstVStatus").Items[0].SubItems[1].Text).ToArray();
		}

		private static IEnumerable<Control> Descendants(Control oControl)
		{
			foreach (Control oChild in oControl.Controls)
			{
				yield return oChild;
				foreach (Control oDescendant in Descendants(oChild))
					yield return oDescendant;
			}
		}

		/// <summary>A click on one of the player's toolbar buttons.</summary>
		private static void Press(Play_ManagerCtrl oPlay, string strButton)
		{
			Invoke(oPlay, "m_oToolBar_ButtonClick", Field<ToolBar>(oPlay, "m_oToolBar"), new ToolBarButtonClickEventArgs(Field<ToolBarButton>(oPlay, strButton)));
		}

		private static void Mouse(Control oControl, string strEvent, int iX, int iY)
		{
			typeof(Control).GetMethod(strEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
				.Invoke(oControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, iX, iY, 0) });
		}

		private static void Invoke(object oObject, string strMethod, params object[] aoArgs)
		{
			oObject.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oObject, aoArgs);
		}
	}
}
