/*
 * Integration tests that drive the plug-in module through HostForm. They cover the project open,
 * save, reopen and close cycle; refusing to open without a translation table; options kept across
 * a restart, with the test mail sent to a local SMTP sink; retranslating controls when the
 * language changes; and saving after the project folder moves. Each test makes its own project and
 * family folders and deletes them in a finally block. Private controls and handlers are reached by
 * reflection through Field and Click. ClosingMessageBoxes answers modal boxes from a timer so that
 * no test waits on a user.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SBOX_M.Host;
using Xunit;
using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
	/// <summary>The plug-in module (PlugInModule_SBOX_M) driven by the host stand-in's main window.</summary>
	public class ModuleTests
	{
		private const string PreferencesFile = "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Preferences.sbos";

		// a family folder holding the plug-in's and the device plug-ins' translation tables (the preferences file is written there)
		private static string NewFamilyFolder()
		{
			// Names are added by plain concatenation, so NewFolder's result must end with a
			// directory separator.
			string strFamily = NewFolder("family");
			// Copies every translation table next to the test assembly; without them the plug-in
			// refuses to open, as Open_WithoutTheTranslationTable_OpensNothing shows.
			foreach (string strTable in Directory.GetFiles(Path.GetDirectoryName(typeof(ModuleTests).Assembly.Location), "*.TranslationTable.xml"))
				File.Copy(strTable, strFamily + Path.GetFileName(strTable));
			return strFamily;
		}

		/// <summary>The host window as the host program has it: the module reads the program's file name and
		/// version (here the test runner is the entry assembly), which tell it to keep its data files in the project.</summary>
		private static HostForm HostProgram(string strProject, string strFamily, string strName)
		{
			HostForm oHost = new HostForm(strProject, strFamily, strName);
			// Writes the private field directly by name before the caller opens the plug-in; if
			// the field were renamed, GetField would return null and SetValue would throw
			// NullReferenceException.
			typeof(PlugInModule_SBOX_M).GetField("m_oFrameworkVersion", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(oHost.Module, FileVersionInfo.GetVersionInfo(typeof(HostForm).Assembly.Location));
			return oHost;
		}

		private static int IsDirty(HostForm oHost)
		{
			// As the tests use it, the command returns 1 while there are unsaved changes and 0
			// otherwise.
			return oHost.SendPlugInCommand(ePlugInCommando.FrameworkState_IsDirty, null);
		}

		[Fact]
		public void Project_OpenSaveReopenClose_WritesProjectFilesAndRestoresTheArchive()
		{
			string strProject = NewFolder("project"), strFamily = NewFamilyFolder();
			try
			{
				// First session: open, rename, add two archive entries, name one, save, then
				// close; the second session checks that all of it came back.
				using (HostForm oHost = HostProgram(strProject, strFamily, "Netz A"))
				{
					Assert.True(oHost.OpenPlugIn(), "open failed: " + oHost.OpenError);
					// The device node gets exactly three children.
					Assert.Equal(3, oHost.DeviceNode.Nodes.Count);	// network, recording control, archive
					Assert.Contains(oHost.OutputMessages, m => m.sMessage.Contains("PlugIn wurde geöffnet"));
					Assert.Equal(0, IsDirty(oHost));

					Assert.True(oHost.Rename("Netz B"));
					// Archiving the active multi-sequence adds one entry; ArchiveRecording then
					// adds the second, which is why the reopen expects 2.
					oHost.Module.MultiSequence_ArchivateActive();
					Assert.Single(oHost.Module.MultiSequenzArchive);
					PlaybackExportTests.ArchiveRecording(oHost.Module);
					// Naming the archive is an unsaved change, so IsDirty turns to 1.
					oHost.Module.SetArchiveName(oHost.Module.MultiSequenzArchive[0], "Aufnahme 1");
					Assert.Equal(1, IsDirty(oHost));

					// Save returns 0 on success, writes both project files into the project folder
					// and clears the dirty state.
					Assert.Equal(0, oHost.Save());
					Assert.True(File.Exists(strProject + "SBOx-M Network.sbop"));
					Assert.True(File.Exists(strProject + "SBOx-M Network.sboi"));
					Assert.Equal(0, IsDirty(oHost));

					Assert.True(oHost.ClosePlugIn());
					Assert.True(File.Exists(strFamily + PreferencesFile));
				}

				// The same project is opened again under the name given by the rename, and the
				// archive must come back from the saved files.
				using (HostForm oHost = HostProgram(strProject, strFamily, "Netz B"))
				{
					Assert.True(oHost.OpenPlugIn(), "reopen failed: " + oHost.OpenError);
					Assert.Equal("Netz B", oHost.Module.NetworkName);
					Assert.Equal(2, oHost.Module.MultiSequenzArchive.Count);
					// the recording's frames read their images from its data file in the project folder
					MultiSequenz oRecord = oHost.Module.MultiSequenzArchive.Cast<MultiSequenz>().Single(m => m.MultiSequenzName == "Zwei Kameras");
					// SequenzDataList is cast to IList to read the first frame; its width of 64
					// matches Cam A's 64x48 images, which proves the image was read from the data
					// file.
					using (Bitmap oImage = ((ISequenzData_Image)((System.Collections.IList)oRecord.SingleSequenzList[0].SequenzDataList)[0]).Image)
						Assert.Equal(64, oImage.Width);
					Assert.Equal("Aufnahme 1", oHost.Module.MultiSequenzArchive[0].MultiSequenzName);
					// The archive entry also gets its tree node back after the reopen.
					Assert.NotNull(oHost.Module.TreeCtrl_Manager.GetTreeNode_RecordArchive(oHost.Module.MultiSequenzArchive[0]));
					Assert.Equal(0, IsDirty(oHost));
					Assert.True(oHost.ClosePlugIn());
				}
			}
			finally { DeleteFolders(strProject, strFamily); }
		}

		[Fact]
		public void Open_WithoutTheTranslationTable_OpensNothing()
		{
			// This family folder is left empty, so no translation table is found.
			string strProject = NewFolder("project"), strFamily = NewFolder("family");
			try
			{
				using (HostForm oHost = new HostForm(strProject, strFamily, "Netz C"))
				{
					// bOpened starts as true, so the assert at 152 proves that OpenPlugIn returned
					// false rather than never ran.
					bool bOpened = true;
					// Exactly one modal box, captioned "Error", appears during the failed open;
					// the timer closes it.
					Assert.Equal(new[] { "Error" }, ClosingMessageBoxes(() => bOpened = oHost.OpenPlugIn()));
					Assert.False(bOpened);
					Assert.Empty(oHost.DeviceNode.Nodes);
					Assert.Empty(oHost.FrameTabs.TabPages);
				}
			}
			finally { DeleteFolders(strProject, strFamily); }
		}

		[Fact]
		public void Options_SetInTheDialog_SurviveARestart_AndTheTestMailReachesTheServer()
		{
			string strProject = NewFolder("project"), strFamily = NewFamilyFolder();
			try
			{
				// SmtpSink collects the mails it receives on its port; the options dialog is given
				// this address as the mail server.
				using (SmtpSink oSmtp = new SmtpSink())
				{
					string strServer = "127.0.0.1:" + oSmtp.Port;
					using (HostForm oHost = new HostForm(strProject, strFamily, "Netz O"))
					{
						Assert.True(oHost.OpenPlugIn(), "open failed: " + oHost.OpenError);
						Preferences oPreferences = oHost.Module.Preferences;
						using (PlugInModule_SBOX_M_Options_Dlg oDlg = new PlugInModule_SBOX_M_Options_Dlg(oHost.Module))
						{
							// The dialog's private controls are set as a user would set them;
							// nothing is stored until the OK handler runs.
							Field<CheckBox>(oDlg, "m_oChBRecordArchive_MaxNumArchives_ActionDelete").Checked = true;
							Field<CheckBox>(oDlg, "m_oChbAutoSaveAfterRecord").Checked = true;
							Field<CheckBox>(oDlg, "m_oChbAutoExportAfterRecord").Checked = true;
							Field<RadioButton>(oDlg, "m_oRdoBInformationService_Extended").Checked = true;
							Field<CheckBox>(oDlg, "m_oChbBInformationService_WriteLogFile").Checked = true;
							Field<CheckBox>(oDlg, "m_oChbBInformationService_SendEMailNotification").Checked = true;
							Field<TextBox>(oDlg, "m_oTbEMailAddress").Text = "operator@example.org";
							Field<TextBox>(oDlg, "m_oTbEMailServer").Text = strServer;

							// a maximum of 0 archives is refused: an error box, the dialog stays open
							Field<TextBox>(oDlg, "m_oTbRecordArchive_MaxNumArchives").Text = "0";
							// The OK handler checks the archive maximum, and 0 brings up one
							// "Fehler" box.
							Assert.Equal(new[] { "Fehler" }, ClosingMessageBoxes(() => Click(oDlg, "m_oBtnOKClose_Click")));
							Assert.NotEqual(DialogResult.OK, oDlg.DialogResult);
							Assert.NotEqual(0, oPreferences.RecordArchive_MaxNumArchives);	// nothing stored, so Cancel would keep the old value

							// the test e-mail goes to the server typed into the dialog
							Assert.Equal(new[] { "Ergebnis" }, ClosingMessageBoxes(() => Click(oDlg, "m_oBtnTestEMail_Click")));
							// Single makes sure the test button sent exactly one mail.
							string strMail = oSmtp.Mails.Single();
							Assert.Contains("operator@example.org", strMail);
							Assert.Contains("Test-Email", strMail);

							// reset known devices (answered with Yes) empties the known-device list
						oPreferences.KnownDeviceList.Add(new Device_NetworkProperties());
						// The confirmation box is answered Yes. The entry added just before is
						// there so that an empty list proves the reset removed something.
						ClosingMessageBoxes(() => Click(oDlg, "m_oBtnResetKnownDevices_Click"), DialogResult.Yes);
						Assert.Empty(oPreferences.KnownDeviceList);

						// With 7 the OK handler shows no box and sets DialogResult to OK.
						Field<TextBox>(oDlg, "m_oTbRecordArchive_MaxNumArchives").Text = "7";
							Assert.Empty(ClosingMessageBoxes(() => Click(oDlg, "m_oBtnOKClose_Click")));
							Assert.Equal(DialogResult.OK, oDlg.DialogResult);
						}
						// After OK the value sits in the module's Preferences object.
						Assert.Equal(7, oPreferences.RecordArchive_MaxNumArchives);
						Assert.True(oHost.ClosePlugIn());
					}

					// The mail count is taken before reopening, so that the start mail of the
					// extended service can be told apart from the earlier test mail.
					int iMailsBefore = oSmtp.Mails.Count;
					using (HostForm oHost = new HostForm(strProject, strFamily, "Netz O"))
					{
						Assert.True(oHost.OpenPlugIn(), "reopen failed: " + oHost.OpenError);
						Preferences oPreferences = oHost.Module.Preferences;
						Assert.Equal(7, oPreferences.RecordArchive_MaxNumArchives);
						Assert.Equal(1, oPreferences.RecordArchive_MaxNumArchives_Action);
						Assert.True(oPreferences.AutoSave);
						Assert.True(oPreferences.AutoExport);
						// The Extended radio button is stored as ProgramStartStop.
						Assert.Equal(eUserInformationServiceType.ProgramStartStop, oPreferences.UserInformationServiceType);
						Assert.True(oPreferences.UserInformationService_WriteLogFile);
						Assert.True(oPreferences.UserInformationService_SendNotificationEMail);
						Assert.Equal("operator@example.org", oPreferences.UserInformationService_NotificationEMailAddress);
						Assert.Equal(strServer, oPreferences.UserInformationService_NotificationEMailServer);
						// in force: the extended service mails the start of the plug-in and logs it
						Assert.True(oSmtp.Mails.Count > iMailsBefore);
						// The service's log file is written into the project folder.
						Assert.True(File.Exists(strProject + "Information Service log.txt"));
						Assert.True(oHost.ClosePlugIn());
					}
				}
			}
			finally { DeleteFolders(strProject, strFamily); }
		}

		/// <summary>Text pixels (dark) of the list's header row as the screen shows it.</summary>
		private static int HeaderTextPixels(ListView oList)
		{
			// Pumps messages 20 times with 10 ms pauses, about 200 ms in all, so that the list has
			// repainted before the screen is copied.
			for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
			// The header row is taken as the top 16 pixels of the client area, in screen
			// coordinates.
			Rectangle oHeader = oList.RectangleToScreen(new Rectangle(0, 0, oList.ClientSize.Width, 16));
			using (Bitmap oShot = new Bitmap(oHeader.Width, oHeader.Height))
			{
				using (Graphics oGraphics = Graphics.FromImage(oShot)) oGraphics.CopyFromScreen(oHeader.Location, Point.Empty, oHeader.Size);
				int iDark = 0;
				for (int x = 0; x < oShot.Width; x++)
					for (int y = 0; y < oShot.Height; y++)
						if (oShot.GetPixel(x, y).GetBrightness() < 0.3f) iDark++;
				return iDark;
			}
		}

		[Fact]
		public void Language_SetENThenDE_RetranslatesFromTheTable()
		{
			// The family folder holds only the table written below, so every translated text comes
			// from these three entries.
			string strProject = NewFolder("project"), strFamily = NewFolder("family");
			try
			{
				// one entry; it wins over the built-in default ("Kamera-Netzwerk") in both languages
				File.WriteAllText(strFamily + "Zallevia.TORNETOR.PlugInImplementation.SBOX_M.TranslationTable.xml",
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
					"<TranslationTable xmlns=\"http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation\" Version=\"1.0\">" +
					"<Language ID=\"DE\" Description=\"Deutsch\"/><Language ID=\"EN\" Description=\"English\"/>" +
					"<Item ID=\"CommonTitle.Network\"><Translation Language=\"DE\" Content=\"Kameranetz\"/><Translation Language=\"EN\" Content=\"Camera network\"/></Item>" +
					"<Item ID=\"CommonTitle.DeviceName\"><Translation Language=\"DE\" Content=\"Gerätename\"/><Translation Language=\"EN\" Content=\"Device name\"/></Item>" +
					"<Item ID=\"Record_ArchiveCtrl.m_oColRecordName\"><Translation Language=\"DE\" Content=\"Name\"/><Translation Language=\"EN\" Content=\"Record\"/></Item>" +
					"</TranslationTable>");
				using (HostForm oHost = StartHost(strProject, strFamily, "Netz L"))
				{
					oHost.Location = Point.Empty;	// the whole window on screen (each new window is placed further off)
					TabCtrl_Manager oTabs = oHost.Module.TabCtrl_Manager;
					// The network tab is the parent of the control whose type is named
					// Device_NetworkCtrl.
					Control oNetworkTab = FindControl(oHost.FrameTabs.Control, c => c.GetType().Name == "Device_NetworkCtrl").Parent;
					// the network, record and archive lists shown once; each list hidden at a language change has its
					// header row drawn when shown again (network and record at EN, archive at DE)
					ListView[] aoLists = { Field<ListView>(oNetworkTab.Controls[0], "m_oLstVDeviceList"),
						Field<ListView>(oTabs.TabPage_RecordManager.Controls[0], "m_oLstViewDeviceStatusList"), Field<ListView>(oTabs.TabPage_ArchiveManager.Controls[0], "m_oLstVArchiveList") };
					Action[] adgtShow = { oTabs.SelectTabPage_NetworkManager, oTabs.SelectTabPage_RecordManager, oTabs.SelectTabPage_ArchiveManager };
					// Each tab is shown once, so that all three lists have been created and laid
					// out before the first language change.
					foreach (Action dgtShow in adgtShow) { dgtShow(); Application.DoEvents(); }
					oHost.SetLanguage("EN");
					Assert.Equal("Camera network", oNetworkTab.Text);
					Assert.Contains(oHost.DeviceNode.Nodes.Cast<TreeNode>(), n => n.Text == "Camera network");
					// The first column of each list takes its text from the EN entries of the
					// table.
					Assert.Equal(new[] { "Device name", "Device name", "Record" }, aoLists.Select(l => l.Columns[0].Text));
					// For i = 0 and 1 the lists were hidden during the switch to EN; for i = 2 the
					// switch back to DE happens first. So each list is shown again after a
					// language change while it was hidden, and its header must still be drawn.
					for (int i = 0; i < 3; i++)
					{
						if (i == 2) oHost.SetLanguage("DE");
						adgtShow[i]();
						Assert.True(HeaderTextPixels(aoLists[i]) > 10, aoLists[i].Name + ": no header drawn");
					}
					// After DE, the tab and the tree node show the table's "Kameranetz", not the
					// built-in default.
					Assert.Equal("Kameranetz", oNetworkTab.Text);
					Assert.Contains(oHost.DeviceNode.Nodes.Cast<TreeNode>(), n => n.Text == "Kameranetz");
					Assert.True(oHost.ClosePlugIn());
				}
			}
			finally { DeleteFolders(strProject, strFamily); }
		}

		[Fact]
		public void RepositoryChange_MovesWhereTheProjectIsSaved()
		{
			string strProject = NewFolder("project"), strMoved = NewFolder("moved"), strFamily = NewFamilyFolder();
			try
			{
				using (HostForm oHost = new HostForm(strProject, strFamily, "Netz R"))
				{
					Assert.True(oHost.OpenPlugIn(), "open failed: " + oHost.OpenError);
					// MoveProject runs before Save, so the files go only to the new folder and
					// none appear in the old one.
					oHost.MoveProject(strMoved);
					Assert.Equal(0, oHost.Save());
					Assert.True(File.Exists(strMoved + "SBOx-M Network.sbop"));
					Assert.True(File.Exists(strMoved + "SBOx-M Network.sboi"));
					Assert.False(File.Exists(strProject + "SBOx-M Network.sbop"));
					Assert.True(oHost.ClosePlugIn());
				}
			}
			finally { DeleteFolders(strProject, strMoved, strFamily); }
		}

		/// <summary>
		/// Deletes each folder with its contents. An IOException is swallowed so that cleanup never
		/// fails a test; other exceptions still pass through.
		/// </summary>
		private static void DeleteFolders(params string[] astrFolders)
		{
			foreach (string strFolder in astrFolders)
				try { Directory.Delete(strFolder, true); } catch (IOException) { }
		}

		private static void Click(object oObject, string strHandler)
		{
			// Finds only non-public instance methods and calls the handler with the object itself
			// as sender and EventArgs.Empty; a wrong name makes GetMethod return null, and the
			// call then throws NullReferenceException.
			oObject.GetType().GetMethod(strHandler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(oObject, new object[] { oObject, EventArgs.Empty });
		}

		/// <summary>Runs the action and answers every modal box it shows with eAnswer; returns their captions.</summary>
		private static List<string> ClosingMessageBoxes(Action oAction, DialogResult eAnswer = DialogResult.OK)
		{
			List<string> oCaptions = new List<string>();
			// A Windows Forms timer ticks on the UI thread; it keeps firing while a modal box runs
			// its own message loop inside oAction.
			using (System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 50 })
			{
				oTimer.Tick += delegate
				{
					// ToList takes a snapshot first, because setting DialogResult closes the form
					// and so changes OpenForms during the loop.
					foreach (Form oForm in Application.OpenForms.Cast<Form>().ToList())
						if (oForm.Modal) { oCaptions.Add(oForm.Text); oForm.DialogResult = eAnswer; }
				};
				oTimer.Start();
				oAction();
				// The timer stops once the action returns, so a box that opens later is not
				// answered.
				oTimer.Stop();
			}
			return oCaptions;
		}
	}
}
