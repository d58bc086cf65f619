// Stand-in for the host application's library Zallevia.TORNETOR.Interfaces (the contract between
// the host and a device plug-in module). Only the members the plug-in and a host use.
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.Interfaces.Gui;

namespace Zallevia.TORNETOR.Interfaces.PlugInInterface
{
	/// <summary>Commands the host sends to a plug-in module (SendPlugInCommand).</summary>
	public enum ePlugInCommando
	{
		PimDevice_BeforeNameChanged,
		PimDevice_AfterNameChanged,
		PimDevice_BeforeRepositoryChanged,
		PimDevice_AfterRepositoryChanged,
		FrameworkState_IsDirty,
		FrameworkState_CanClose,
		Language_Set,
		Language_Update,
		OpenPlugInFile,
		SavePlugInFile,
		ImportPlugInFile,
		ExportPlugInFile,
		PerformSafetyCheck
	}

	/// <summary>Commands a plug-in module sends to the host (DelegateSendFrameWorkCommand).</summary>
	public enum eFrameWorkCommand
	{
		InstanceChangeName,
		InstanceChangeDeviceNameFailed,
		OutputWindowSend
	}

	/// <summary>The host's command callback; 0 means handled / accepted.</summary>
	public delegate int DelegateSendFrameWorkCommand(object sender, eFrameWorkCommand eCommand, object oData);

	/// <summary>A line for the host's output window (eFrameWorkCommand.OutputWindowSend).</summary>
	public class COutputWindowMessage
	{
		public enum eMessageType
		{
			Error,
			Warning
		}

		public eMessageType MessageType;
		public string sMessage = "";
	}

	/// <summary>Tag of a tree node a plug-in adds to the host's tree: what kind of node and the plug-in's object.</summary>
	public class CTreeNodeInformationTag
	{
		public enum eTreeNodeInformation
		{
			PlugInObject
		}

		private readonly eTreeNodeInformation m_eTreeNodeInformation;

		public CTreeNodeInformationTag(eTreeNodeInformation eInformation, object oTreeNodeObject)
		{
			m_eTreeNodeInformation = eInformation;
			TreeNodeObject = oTreeNodeObject;
		}

		public eTreeNodeInformation TreeNodeInformation { get { return m_eTreeNodeInformation; } }
		public object TreeNodeObject { get; set; }
	}

	/// <summary>A device plug-in module as the host drives it.</summary>
	public interface IDevicePlugInModule
	{
		bool InitializePlugIn(string sProjectPlugInDevicePath, string sApplicationDeviceFamilyPath, string sDeviceInstanceName, ref Image[] imgPlugInImages, int iPlugInImageStartIndex);
		void OpenPlugIn(ITabControl tbcFrameWorkTab, string sTabCaption, ITabControl tbcOutputTab, TreeNode trnHardwareDeviceTreeNode, IMenuCommand mnuOnline, IToolControl tblToolBar, DelegateSendFrameWorkCommand dgtSendFrameWorkCommand, object dgtDynamicHelpDelegate);
		void ClosePlugIn(bool bSaveChanges);
		int SendPlugInCommand(ePlugInCommando PlugInCommando, ref object InOutObject);
	}
}

namespace Zallevia.TORNETOR.Interfaces.DeviceNetwork.PlugInInterface
{
	/// <summary>The host's device-network plug-in contracts live in this namespace; the plug-in names
	/// the namespace in a using line but uses none of its members.</summary>
	public interface IDeviceNetworkPlugIn
	{
	}
}
