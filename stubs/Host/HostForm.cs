// Stand-in for the host application: its main window. It loads the SBOX-M plug-in module and drives
// it through IDevicePlugInModule: a device tree, a frame tab control, an output tab control, a menu
// and a toolbar; Save / Language / Rename / Move go to the module through SendPlugInCommand. The instance
// name is kept in the project folder (InstanceNameFile).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Zallevia.Common.HelpSupport.Help;
using Zallevia.TORNETOR.Interfaces.PlugInInterface;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M;

namespace SBOX_M.Host
{
	public class HostForm : Form
	{
		public const string InstanceNameFile = "Host instance name.txt";
		public string ProjectPath { get; private set; }
		public readonly string FamilyPath;
		public string InstanceName { get; private set; }

		public readonly TreeView TreeView = new TreeView();
		public readonly HostTabControl FrameTabs = new HostTabControl();
		public readonly HostTabControl OutputTabs = new HostTabControl();
		public readonly HostMenuCommand OnlineMenu = new HostMenuCommand("SBOX-M", null);
		public readonly HostToolControl ToolBar = new HostToolControl(new ToolStrip());
		public readonly CTreeNode DeviceNode;
		public readonly List<COutputWindowMessage> OutputMessages = new List<COutputWindowMessage>();

		public PlugInModule_SBOX_M Module { get; private set; } = new PlugInModule_SBOX_M();
		public Exception OpenError { get; private set; }
		/// <summary>--discovery address:port: where the plug-in's device search goes (set into its own discovery settings after the open).</summary>
		public IPEndPoint Discovery;

		private readonly ListBox m_oOutputList = new ListBox();
		private bool m_bInitialized = false;
		private readonly SplitContainer m_oMainSplit = new SplitContainer(), m_oRightSplit = new SplitContainer();

		/// <summary>strProjectPath: the device instance's project folder; strFamilyPath: the folder of the
		/// plug-in's assemblies and translation tables. Both get a trailing separator.</summary>
		public HostForm(string strProjectPath, string strFamilyPath, string strInstanceName)
		{
			ProjectPath = WithSeparator(strProjectPath);
			FamilyPath = WithSeparator(strFamilyPath);
			Directory.CreateDirectory(ProjectPath);
			File.WriteAllText(ProjectPath + InstanceNameFile, InstanceName = strInstanceName);

			Text = "SBOX-M host - " + InstanceName;
			Size = new Size(1100, 800);

			MenuStrip oMenu = new MenuStrip();
			ToolStripMenuItem oFile = new ToolStripMenuItem("&File");
			oFile.DropDownItems.Add("&Save", null, delegate { Save(); });
			oFile.DropDownItems.Add("&Rename...", null, delegate { AskRename(); });
			oFile.DropDownItems.Add("&Move project...", null, delegate { AskMove(); });
			oFile.DropDownItems.Add("E&xit", null, delegate { Close(); });
			ToolStripMenuItem oLanguage = new ToolStripMenuItem("&Language");
			oLanguage.DropDownItems.Add("&English", null, delegate { SetLanguage("EN"); });
			oLanguage.DropDownItems.Add("&Deutsch", null, delegate { SetLanguage("DE"); });
			oMenu.Items.Add(oFile);
			oMenu.Items.Add(oLanguage);
			oMenu.Items.Add(OnlineMenu.Item);
			ToolBar.ToolStrip.Items.Add("Save", null, delegate { Save(); });

			TreeView.Dock = DockStyle.Fill;
			TreeView.ImageList = new ImageList();
			TreeView.HideSelection = false;
			DeviceNode = new CTreeNode(InstanceName, 0, 0);
			DeviceNode.Tag = this;	// the host's own tag: the node stands for this device instance
			TreeView.Nodes.Add(DeviceNode);

			HostTabPage oOutputPage = (HostTabPage)OutputTabs.CreateTabPage();
			oOutputPage.Title = "Output";
			m_oOutputList.Dock = DockStyle.Fill;
			m_oOutputList.HorizontalScrollbar = true;
			oOutputPage.Controls.Add(m_oOutputList);
			OutputTabs.TabPages.Add(oOutputPage);

			m_oRightSplit.Dock = DockStyle.Fill;
			m_oRightSplit.Orientation = Orientation.Horizontal;
			m_oRightSplit.Panel1.Controls.Add(FrameTabs.Control);
			m_oRightSplit.Panel2.Controls.Add(OutputTabs.Control);
			m_oMainSplit.Dock = DockStyle.Fill;
			m_oMainSplit.Panel1.Controls.Add(TreeView);
			m_oMainSplit.Panel2.Controls.Add(m_oRightSplit);

			Controls.Add(m_oMainSplit);
			Controls.Add(ToolBar.ToolStrip);
			Controls.Add(oMenu);
			MainMenuStrip = oMenu;
		}

		private static string WithSeparator(string strPath)
		{
			strPath = Path.GetFullPath(strPath);
			return strPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? strPath : strPath + Path.DirectorySeparatorChar;
		}

		/// <summary>InitializePlugIn, OpenPlugIn and selects the module's frame tab. False (OpenError set when it
		/// threw) when the module did not open.</summary>
		public bool OpenPlugIn()
		{
			try
			{
				Image[] aoImages = null;
				int iImageStartIndex = TreeView.ImageList.Images.Count;
				if (!Module.InitializePlugIn(ProjectPath, FamilyPath, InstanceName, ref aoImages, iImageStartIndex))
				{
					Output("InitializePlugIn failed");
					return DropModule();
				}
				m_bInitialized = true;
				if (aoImages != null)
					foreach (Image oImage in aoImages)
						TreeView.ImageList.Images.Add(oImage ?? new Bitmap(16, 16));

				int iFramePages = FrameTabs.TabPages.Count;
				Module.OpenPlugIn(FrameTabs, InstanceName, OutputTabs, DeviceNode, OnlineMenu, ToolBar, SendFrameWorkCommand, null);
				if (Discovery != null && Module.ActiveMultiSequenz != null)
				{
					Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Device_NetworkDiscoveryProperties oSearch = Module.ActiveMultiSequenz.DeviceManager.NetworkDiscoveryProperties;
					oSearch.DeviceNetwork_Search_Address = Discovery.Address.ToString();
					oSearch.DeviceNetwork_Search_Port = Discovery.Port;
					oSearch.DeviceNetwork_Search_TTL = 1;
				}
				if (FrameTabs.TabPages.Count > iFramePages)
					FrameTabs.SelectedTab = FrameTabs.TabPages[iFramePages];
				FrameTabs.UpdateSelection();
				OutputTabs.UpdateSelection();
				DeviceNode.Expand();
				return !Module.OpenPlugIn_ErrorFlag;
			}
			catch (Exception ex)
			{
				OpenError = ex;
				Output("OpenPlugIn failed: " + ex);
				Console.Error.WriteLine("OpenPlugIn failed: " + ex);
				return DropModule();
			}
		}

		/// <summary>A host keeps no module that failed to open: Save, Language and Rename then do nothing.</summary>
		private bool DropModule()
		{
			if (Module != null) Module.Dispose();
			Module = null;
			return false;
		}

		/// <summary>The module's commands to the host.</summary>
		public int SendFrameWorkCommand(object oSender, eFrameWorkCommand eCommand, object oData)
		{
			switch (eCommand)
			{
				case eFrameWorkCommand.OutputWindowSend:
					COutputWindowMessage oMessage = oData as COutputWindowMessage;
					if (oMessage != null)
					{
						OutputMessages.Add(oMessage);
						AddOutputLine(oMessage.MessageType + ":" + oMessage.sMessage);
					}
					return 0;
				case eFrameWorkCommand.InstanceChangeName:
					return Rename((string)oData) ? 0 : 1;
				case eFrameWorkCommand.InstanceChangeDeviceNameFailed:
					Output("Renaming failed: " + oData);
					return 0;
			}
			return 1;
		}

		private void Output(string strText)
		{
			Trace.WriteLine(strText);
			AddOutputLine("Host: " + strText);
		}

		private void AddOutputLine(string strLine)
		{
			m_oOutputList.Items.Add(strLine);
			m_oOutputList.TopIndex = m_oOutputList.Items.Count - 1;
		}

		public int SendPlugInCommand(ePlugInCommando eCommand, object oInOut)
		{
			if (Module == null) return 0;
			return Module.SendPlugInCommand(eCommand, ref oInOut);
		}

		public int Save()
		{
			if (Module == null) return 0;
			int iResult = SendPlugInCommand(ePlugInCommando.SavePlugInFile, null);
			Output(iResult == 0 ? "Saved" : "Save failed (" + iResult + ")");
			return iResult;
		}

		public void SetLanguage(string strLanguage)
		{
			SendPlugInCommand(ePlugInCommando.Language_Set, strLanguage);
		}

		/// <summary>Renames the device instance: the module is told before and after, the host renames its node.</summary>
		public bool Rename(string strNewName)
		{
			if (strNewName == null || strNewName.Trim().Length == 0 || Module == null) return false;
			SendPlugInCommand(ePlugInCommando.PimDevice_BeforeNameChanged, strNewName);
			File.WriteAllText(ProjectPath + InstanceNameFile, InstanceName = strNewName);
			DeviceNode.Text = strNewName;
			Text = "SBOX-M host - " + InstanceName;
			SendPlugInCommand(ePlugInCommando.PimDevice_AfterNameChanged, strNewName);
			return true;
		}

		private void AskRename()
		{
			using (Form oDlg = new Form())
			{
				TextBox oName = new TextBox { Text = InstanceName, Dock = DockStyle.Top };
				Button oOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				oDlg.Text = "Rename";
				oDlg.ClientSize = new Size(300, 60);
				oDlg.Controls.Add(oName);
				oDlg.Controls.Add(oOk);
				oDlg.AcceptButton = oOk;
				if (oDlg.ShowDialog(this) == DialogResult.OK)
					Rename(oName.Text);
			}
		}

		/// <summary>Moves the project to strNewPath: the module is told before, the project folder's files are
		/// moved there, the module is told the new path after.</summary>
		public void MoveProject(string strNewPath)
		{
			strNewPath = WithSeparator(strNewPath);
			SendPlugInCommand(ePlugInCommando.PimDevice_BeforeRepositoryChanged, null);
			Directory.CreateDirectory(strNewPath);
			foreach (string strFile in Directory.GetFiles(ProjectPath))
				File.Move(strFile, strNewPath + Path.GetFileName(strFile));
			ProjectPath = strNewPath;
			SendPlugInCommand(ePlugInCommando.PimDevice_AfterRepositoryChanged, strNewPath);
		}

		private void AskMove()
		{
			using (FolderBrowserDialog oDlg = new FolderBrowserDialog { Description = "Move the project to" })
				if (oDlg.ShowDialog(this) == DialogResult.OK)
					MoveProject(oDlg.SelectedPath);
		}

		/// <summary>ClosePlugIn(bSaveChanges) and Dispose; false when the module says it cannot close now (a module
		/// that failed to open answers nothing and is closed).</summary>
		public bool ClosePlugIn(bool bSaveChanges = true)
		{
			if (Module == null) return true;
			if (m_bInitialized && !Module.OpenPlugIn_ErrorFlag && SendPlugInCommand(ePlugInCommando.FrameworkState_CanClose, null) == 0) return false;
			if (m_bInitialized) Module.ClosePlugIn(bSaveChanges);
			Module.Dispose();
			Module = null;
			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			m_oMainSplit.SplitterDistance = 240;
			m_oRightSplit.SplitterDistance = m_oRightSplit.Height * 2 / 3;
			OpenPlugIn();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// unsaved changes (IsDirty 1): Yes saves, No closes without saving, Cancel stays open
			DialogResult eAnswer = SendPlugInCommand(ePlugInCommando.FrameworkState_IsDirty, null) != 1 ? DialogResult.Yes
				: MessageBox.Show(this, "Save the changes of " + InstanceName + "?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (eAnswer == DialogResult.Cancel || !ClosePlugIn(eAnswer == DialogResult.Yes)) e.Cancel = true;
			base.OnFormClosing(e);
		}
	}

	public static class Program
	{
		/// <summary>ZalleviaConfigurationTool.exe projectFolder [familyFolder [instanceName]]; the family folder defaults to the program's own
		/// folder, the instance name to the one kept in the project folder.</summary>
		[STAThread]
		public static int Main(string[] astrArgs)
		{
			if (astrArgs.Length < 1)
			{
				Console.Error.WriteLine("usage: ZalleviaConfigurationTool.exe <project folder> [<family folder> [<instance name>]] [--discovery 127.0.0.x:port] [--shell 127.0.0.x:port]");
				return 2;
			}
			// the plug-in's discovery settings: never the group written in the code, so without --discovery
			// the device stand-in's default discovery end point (127.0.0.2, port 10002)
			IPEndPoint oDiscovery = new IPEndPoint(IPAddress.Parse("127.0.0.2"), 10002);
			int iDiscovery = Array.IndexOf(astrArgs, "--discovery");
			if (iDiscovery >= 0 && iDiscovery + 1 < astrArgs.Length)
			{
				string[] astrEndPoint = astrArgs[iDiscovery + 1].Split(':');
				oDiscovery = new IPEndPoint(IPAddress.Parse(astrEndPoint[0]), int.Parse(astrEndPoint[1]));
				List<string> oArgs = new List<string>(astrArgs);
				oArgs.RemoveRange(iDiscovery, 2);
				astrArgs = oArgs.ToArray();
			}
			// the Firmware layer's setting: where the boot-loader shell requests go; never its broadcast
			// default, so without --shell the device stand-in's default address (127.0.0.2, port 10003)
			Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.ShellAddress = IPAddress.Parse("127.0.0.2");
			int iShell = Array.IndexOf(astrArgs, "--shell");
			if (iShell >= 0 && iShell + 1 < astrArgs.Length)
			{
				string[] astrEndPoint = astrArgs[iShell + 1].Split(':');
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.ShellAddress = IPAddress.Parse(astrEndPoint[0]);
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Firmware.EShell.ShellPort = int.Parse(astrEndPoint[1]);
				List<string> oArgs = new List<string>(astrArgs);
				oArgs.RemoveRange(iShell, 2);
				astrArgs = oArgs.ToArray();
			}
			string strFamilyPath = astrArgs.Length > 1 ? astrArgs[1] : AppDomain.CurrentDomain.BaseDirectory;
			string strNameFile = Path.Combine(astrArgs[0], HostForm.InstanceNameFile);
			string strInstanceName = astrArgs.Length > 2 ? astrArgs[2] : File.Exists(strNameFile) ? File.ReadAllText(strNameFile) : "SBOX-M Network";
			Application.EnableVisualStyles();
			Application.Run(new HostForm(astrArgs[0], strFamilyPath, strInstanceName) { Discovery = oDiscovery });
			return 0;
		}
	}
}
