using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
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
	/// The archive tab (Record_ArchiveCtrl) and the import of recordings (PlugInModule_SBOX_M's import
	/// workers), run in the host stand-in's main window.
	/// </summary>
	public class ArchiveImportTests : IDisposable
	{
		private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "sboxm_archive_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
		private readonly string m_strFamily, m_strSource;
		private readonly int[] m_iaWidths = { 40, 48, 56 };

		public ArchiveImportTests()
		{
			m_strFamily = NewFolder("family");
			m_strSource = NewFolder("source");
			// the family folder holds the plug-in's and the device plug-ins' translation tables
			foreach (string strTable in Directory.GetFiles(Path.GetDirectoryName(typeof(ArchiveImportTests).Assembly.Location), "*.TranslationTable.xml"))
				File.Copy(strTable, m_strFamily + Path.GetFileName(strTable));
			using (FileStream oFile = File.Create(m_strSource + "Video.sbov"))
				foreach (int iWidth in m_iaWidths)
				{
					byte[] baJpeg = V0101Tests.Jpeg(iWidth, 30);
					oFile.Write(baJpeg, 0, baJpeg.Length);
				}
			File.Copy(m_strSource + "Video.sbov", m_strSource + "Clip.sbov");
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

		/// <summary>What ImportProject does once its file dialog gave a file: the worker of the file's
		/// type in a progress window, then archive controls for every archive entry.</summary>
		private static int Import(PlugInModule_SBOX_M oModule, string strFile, DelegateProgressWindowThread dgtWorker)
		{
			ProgressWindow oProgressWindow = new ProgressWindow(oModule, oModule);
			oProgressWindow.ProcessData = new FileInfo(strFile);
			oProgressWindow.ProcessResult = -1;
			Assert.Empty(Answering(() => oProgressWindow.StartThread_DoWork(dgtWorker, ThreadPriority.Normal, "Import")));
			int iRetVal = (int)oProgressWindow.ProcessResult;
			if (iRetVal == 0)
				foreach (MultiSequenz oMultiSequenz in oModule.MultiSequenzArchive)
					oModule.AddArchiveRecordControls(oMultiSequenz, false);
			return iRetVal;
		}

		private static IList Frames(MultiSequenz oMultiSequenz)
		{
			return (IList)oMultiSequenz.SingleSequenzList[0].SequenzDataList;
		}

		private static int[] ImageWidths(MultiSequenz oMultiSequenz)
		{
			return Frames(oMultiSequenz).Cast<ISequenzData_Image>().Select(d => { using (Bitmap oImage = d.Image) return oImage.Width; }).ToArray();
		}

		private static Record_ArchiveCtrl ArchiveCtrl(PlugInModule_SBOX_M oModule)
		{
			oModule.TabCtrl_Manager.SelectTabPage_ArchiveManager();
			Application.DoEvents();
			return (Record_ArchiveCtrl)oModule.TabCtrl_Manager.TabPage_ArchiveManager.Controls[0];
		}

		private static ListViewItem Row(Record_ArchiveCtrl oCtrl, MultiSequenz oMultiSequenz)
		{
			return Field<ListView>(oCtrl, "m_oLstVArchiveList").Items.Cast<ListViewItem>().SingleOrDefault(i => i.Tag == oMultiSequenz);
		}

		/// <summary>Selects the entry's row in the archive list, as a click does.</summary>
		private static void Select(Record_ArchiveCtrl oCtrl, MultiSequenz oMultiSequenz)
		{
			Field<ListView>(oCtrl, "m_oLstVArchiveList").SelectedItems.Clear();
			Row(oCtrl, oMultiSequenz).Selected = true;
			Application.DoEvents();
		}

		/// <summary>Clicks a toolbar button of the archive tab, answering its boxes as Answering does.</summary>
		private static List<string> Click(Record_ArchiveCtrl oCtrl, string strButton, DialogResult eAnswer = DialogResult.OK, Action<Form> dgtAnswer = null)
		{
			ToolBarButtonClickEventArgs oArgs = new ToolBarButtonClickEventArgs(Field<ToolBarButton>(oCtrl, strButton));
			MethodInfo oHandler = typeof(Record_ArchiveCtrl).GetMethod("m_oToolBar_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic);
			List<string> oCaptions = Answering(() => oHandler.Invoke(oCtrl, new object[] { oCtrl, oArgs }), eAnswer, dgtAnswer);
			Application.DoEvents();
			return oCaptions;
		}

		/// <summary>
		/// A .sbov (concatenated JPEGs) becomes a new archive entry through the V0101
		/// classes: the file is copied into the project, one frame per JPEG reads its own image.
		/// </summary>
		[Fact]
		public void ImportVideo_MakesAnArchiveEntryWithOneFramePerJpeg()
		{
			string strProject = NewFolder("project");
			using (HostForm oHost = StartHost(strProject, m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Assert.Equal(0, Import(oModule, m_strSource + "Video.sbov", oModule.ImportVideo_Worker));

				MultiSequenz oEntry = oModule.MultiSequenzArchive.Cast<MultiSequenz>().Single();
				Assert.Equal("Import: Video_0.sbov", oEntry.MultiSequenzName);
				Assert.True(File.Exists(strProject + "Video_0.sbov"));
				Assert.Equal(m_iaWidths, ImageWidths(oEntry));
				Assert.Equal(new long[] { 0, 1, 2 }, Frames(oEntry).Cast<ISequenzData>().Select(d => d.Counter).ToArray());
				Assert.NotNull(oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oEntry));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Open shows the record in the (reused) archive record tab and the tree follows; the new name
		/// and remark of the properties dialog show in list, tree and tab and survive save and reopen.
		/// </summary>
		[Fact]
		public void OpenAndProperties_ShowTheRecord_AndTheNameIsKept()
		{
			string strProject = NewFolder("project");
			using (HostForm oHost = StartHost(strProject, m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Import(oModule, m_strSource + "Video.sbov", oModule.ImportVideo_Worker);
				Import(oModule, m_strSource + "Clip.sbov", oModule.ImportVideo_Worker);
				MultiSequenz oVideo = oModule.MultiSequenzArchive[0], oClip = oModule.MultiSequenzArchive[1];
				Record_ArchiveCtrl oCtrl = ArchiveCtrl(oModule);

				foreach (MultiSequenz oEntry in new[] { oVideo, oClip })
				{
					Select(oCtrl, oEntry);
					Click(oCtrl, "m_oBtnOpenRecord");
					Assert.Equal(oEntry.MultiSequenzName, oModule.TabCtrl_Manager.SelectedTab.Text);
					Assert.Same(oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oEntry), oHost.TreeView.SelectedNode);
					ArchiveCtrl(oModule);
				}

				Assert.Equal(new[] { "Eigenschaften der Aufnahme" }, Click(oCtrl, "m_oBtnPropertiesRecord", dgtAnswer: oDlg =>
				{
					Field<TextBox>(oDlg, "m_oTbMultiSequenzName").Text = "Anfahrt";
					Field<TextBox>(oDlg, "m_oTbMultiSequenzRemark").Text = "Band 2";
					Field<Button>(oDlg, "m_oBtnOKClose").PerformClick();
				}));
				ListViewItem oRow = Row(oCtrl, oClip);
				Assert.Equal("Anfahrt", oRow.SubItems[0].Text);
				Assert.Equal("Band 2", oRow.SubItems[3].Text);
				Assert.Equal("Anfahrt", oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oClip).Text);
				Assert.Equal("Anfahrt", oModule.TabCtrl_Manager.GetTabPage_RecordArchive(oClip).Text);
				Assert.Equal(0, oHost.Save());
				Assert.True(oHost.ClosePlugIn());
			}
			using (HostForm oHost = StartHost(strProject, m_strFamily, "Netz"))
			{
				MultiSequenz oClip = oHost.Module.MultiSequenzArchive[1];
				Assert.Equal("Anfahrt", oClip.MultiSequenzName);
				Assert.Equal("Band 2", oClip.MultiSequenzRemark);
				Assert.Equal(m_iaWidths, ImageWidths(oClip));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// A copy is a second entry with the same frames (sharing the data file); Delete takes an
		/// entry away and the next save its data file, Delete all the rest. Answering No deletes nothing.
		/// </summary>
		[Fact]
		public void CopyAndDelete_KeepTheFramesOfTheCopy_AndRemoveDeletedDataFiles()
		{
			string strProject = NewFolder("project");
			using (HostForm oHost = StartHost(strProject, m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Import(oModule, m_strSource + "Video.sbov", oModule.ImportVideo_Worker);
				Import(oModule, m_strSource + "Clip.sbov", oModule.ImportVideo_Worker);
				MultiSequenz oVideo = oModule.MultiSequenzArchive[0], oClip = oModule.MultiSequenzArchive[1];
				Record_ArchiveCtrl oCtrl = ArchiveCtrl(oModule);

				Select(oCtrl, oVideo);
				Click(oCtrl, "m_oBtnCopy");
				Assert.Equal(3, oModule.MultiSequenzArchive.Count);
				MultiSequenz oCopy = oModule.MultiSequenzArchive[2];
				Assert.NotSame(oVideo, oCopy);
				Assert.Equal(oVideo.MultiSequenzName, Row(oCtrl, oCopy).Text);
				Assert.Equal(m_iaWidths, ImageWidths(oCopy));

				Select(oCtrl, oClip);
				Assert.Equal(new[] { "Aufnahme(n) löschen" }, Click(oCtrl, "m_oBtnDeleteRecord", DialogResult.No));
				Assert.Equal(3, oModule.MultiSequenzArchive.Count);
				Click(oCtrl, "m_oBtnDeleteRecord", DialogResult.Yes);
				Assert.DoesNotContain(oClip, oModule.MultiSequenzArchive.Cast<MultiSequenz>());
				Assert.Null(Row(oCtrl, oClip));
				Assert.Equal(0, oHost.Save());
				Assert.False(File.Exists(strProject + "Clip_0.sbov"));
				Assert.True(File.Exists(strProject + "Video_0.sbov"));

				Click(oCtrl, "m_oBtnDeleteAllRecords", DialogResult.Yes);
				Assert.Equal(0, oModule.MultiSequenzArchive.Count);
				Assert.Null(oModule.TreeCtrl_Manager.GetTreeNode_RecordArchive(oCopy));
				Assert.Equal(0, oHost.Save());
				Assert.Empty(Directory.GetFiles(strProject, "*.sbov"));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Reactivate: the archived record's device set (a device of the device stand-in, taken out of
		/// the network since) becomes the active network again.
		/// </summary>
		[Fact]
		public void Reactivate_MakesTheRecordsDevicesTheActiveNetwork()
		{
			// the family folder also holds the device plug-in the device's login script names
			string strPlugIn = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.dll";
			File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ArchiveImportTests).Assembly.Location), strPlugIn), m_strFamily + strPlugIn);
			using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.81"))
			using (HostForm oHost = StartHost(NewFolder("project"), m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				DeviceManager oNetwork = oModule.ActiveDeviceManager;
				Assert.Empty(Answering(() => Assert.True(AddByHand(oNetwork, oDevice))));
				oModule.MultiSequence_ArchivateActive();
				oModule.SetArchiveName(oModule.MultiSequenzArchive[0], "Mit Kamera");
				oNetwork.DeleteDevice(oNetwork.DeviceFromIndex(0));
				Assert.Equal(0, oModule.ActiveDeviceManager.Count);

				Record_ArchiveCtrl oCtrl = ArchiveCtrl(oModule);
				Select(oCtrl, oModule.MultiSequenzArchive[0]);
				Assert.Equal(new[] { "Reaktivieren von Aufnahme: Mit Kamera" }, Click(oCtrl, "m_oBtnReactivate"));
				Assert.Equal(1, oModule.ActiveDeviceManager.Count);
				Assert.Equal("Cam A", ((IDevice_NetworkProperties)oModule.ActiveDeviceManager.DeviceFromIndex(0)).DeviceName);
				Assert.Equal(1, oModule.MultiSequenzArchive[0].SingleSequenzList.Count);
				Assert.True(oModule.ActiveDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true));
				Assert.True(oDevice.LoggedIn);
				Assert.True(oModule.ActiveDeviceManager.SetNetworkOffline(true));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// A .sbor (raw record data: frame records one after the other) becomes an archive entry
		/// through Device_SequenzDataList.AppendData, its images in the entry's data file.
		/// </summary>
		[Fact]
		public void ImportRaw_DecodesTheConcatenatedFrames()
		{
			DateTime oStart = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Local);
			using (FileStream oFile = File.Create(m_strSource + "Record.sbor"))
				for (int i = 0; i < 4; i++)
				{
					byte[] baFrame = Frame(10 + i, oStart.AddMilliseconds(40 * i), TimeSpan.FromMilliseconds(40), TimeSpan.FromMilliseconds(-200), 60 + 8 * i, 32, 80, V0101Tests.Jpeg(60 + 8 * i, 32), 1);
					oFile.Write(baFrame, 0, baFrame.Length);
				}
			using (HostForm oHost = StartHost(NewFolder("project"), m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Assert.Equal(0, Import(oModule, m_strSource + "Record.sbor", oModule.ImportRaw_Worker));

				MultiSequenz oEntry = oModule.MultiSequenzArchive.Cast<MultiSequenz>().Single();
				Assert.Equal("Import: Record.sbor", oEntry.MultiSequenzName);
				Assert.Equal(new long[] { 10, 11, 12, 13 }, Frames(oEntry).Cast<ISequenzData>().Select(d => d.Counter).ToArray());
				Assert.Equal(oStart, oEntry.GetRecordData_MinTime());
				Assert.True(oEntry.SingleSequenzList[0].SequenzDataList.SequenzDataListFile_IsOpened);
				Assert.Equal(new[] { 60, 68, 76, 84 }, ImageWidths(oEntry));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>Writes the object as its own GetObjectData does, with a Hashtable (a type no project holds) added.</summary>
		private class WithHashtable : ISerializationSurrogate
		{
			public void GetObjectData(object oObject, SerializationInfo oSerInfo, StreamingContext oStrmContext)
			{
				((ISerializable)oObject).GetObjectData(oSerInfo, oStrmContext);
				oSerInfo.AddValue("Notes", new Hashtable());
			}

			public object SetObjectData(object oObject, SerializationInfo oSerInfo, StreamingContext oStrmContext, ISurrogateSelector itfSelector) { throw new NotSupportedException(); }
		}

		/// <summary>
		/// A .sbop of another project brings its archive entries, their data files copied in; one that
		/// also holds a type no project holds is refused (6) and brings nothing.
		/// </summary>
		[Fact]
		public void ImportProject_BringsTheArchivesOfAnotherProject()
		{
			string strOther = NewFolder("other"), strProject = NewFolder("project");
			using (HostForm oHost = StartHost(strOther, m_strFamily, "Netz"))
			{
				Import(oHost.Module, m_strSource + "Video.sbov", oHost.Module.ImportVideo_Worker);
				oHost.Module.SetArchiveName(oHost.Module.MultiSequenzArchive[0], "Fremd");
				Assert.Equal(0, oHost.Save());
				SurrogateSelector oSelector = new SurrogateSelector();
				oSelector.AddSurrogate(typeof(PlugInModule_SBOX_M), new StreamingContext(StreamingContextStates.All), new WithHashtable());
				using (FileStream oFile = File.Create(strOther + "Hashtable.sbop"))
					new BinaryFormatter { SurrogateSelector = oSelector }.Serialize(oFile, oHost.Module);
				// the open project's own file is refused with the code's message, nothing is added
				List<string> oMessages = new List<string>();
				Answering(() => oHost.Module.ImportProject(), DialogResult.OK, f =>
				{
					if (!Field<bool>(f, "shown_raised")) return;
					if (f.GetType().Name == "DialogForm") ChooseFile(f, strOther + "SBOx-M Network.sbop");
					else { oMessages.Add(Field<string>(f, "msgbox_text")); f.DialogResult = DialogResult.OK; }
				});
				Assert.Contains(oMessages, m => m.Contains("Importieren des aktuellen Projektes ist nicht möglich"));
				Assert.Single(oHost.Module.MultiSequenzArchive);
				Assert.True(oHost.ClosePlugIn());
			}
			using (HostForm oHost = StartHost(strProject, m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Answering(() => oModule.ImportProject(), DialogResult.Cancel);	// its file dialog opens though the project folder has < 5 parents
				Assert.Equal(6, Import(oModule, strOther + "Hashtable.sbop", oModule.ImportProject_Worker));
				Assert.Empty(oModule.MultiSequenzArchive);
				Assert.Equal(0, Import(oModule, strOther + "SBOx-M Network.sbop", oModule.ImportProject_Worker));
				MultiSequenz oEntry = oModule.MultiSequenzArchive.Cast<MultiSequenz>().Single();
				Assert.Equal("Fremd", oEntry.MultiSequenzName);
				Assert.True(File.Exists(strProject + "Video_0.sbov"));
				Assert.Equal(m_iaWidths, ImageWidths(oEntry));
				Assert.True(oHost.ClosePlugIn());
			}
		}

		/// <summary>
		/// Files without record data are no recordings: an empty .sbor is refused (1), a .sbov that
		/// does not start with a JPEG yields no entry.
		/// </summary>
		[Fact]
		public void Import_OfFilesWithoutRecordData_AddsNoArchiveEntry()
		{
			File.WriteAllBytes(m_strSource + "Empty.sbor", new byte[0]);
			File.WriteAllText(m_strSource + "Text.sbov", "no images here");
			using (HostForm oHost = StartHost(NewFolder("project"), m_strFamily, "Netz"))
			{
				PlugInModule_SBOX_M oModule = oHost.Module;
				Assert.Equal(1, Import(oModule, m_strSource + "Empty.sbor", oModule.ImportRaw_Worker));
				Assert.Equal(0, Import(oModule, m_strSource + "Text.sbov", oModule.ImportVideo_Worker));
				Assert.Equal(0, oModule.MultiSequenzArchive.Count);
				Assert.True(oHost.ClosePlugIn());
			}
		}
	}
}
