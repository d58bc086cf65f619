// Stand-in for the host application's library Zallevia.TORNETOR.Interfaces (GUI contracts the host
// implements for its frame window). Only the members the plug-in uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.Interfaces.Gui
{
	/// <summary>Raised by a host tab control before (SelectionChanging) and after (SelectionChanged) its selected page changes.</summary>
	public delegate void SelectTabHandler(ITabControl sender, ITabPage oldPage, ITabPage newPage);

	/// <summary>A tab control of the host's frame window (frame tabs, output tabs).</summary>
	public interface ITabControl
	{
		ITabPage CreateTabPage();
		IList<ITabPage> TabPages { get; }
		ITabPage SelectedTab { get; set; }
		Control Control { get; }
		event SelectTabHandler SelectionChanged;
		event SelectTabHandler SelectionChanging;
	}

	/// <summary>A page of a host tab control.</summary>
	public interface ITabPage
	{
		Control Control { get; }
		ImageList ImageList { get; set; }
		int ImageIndex { set; }
		string Name { set; }
		string Title { get; set; }
		string AccessibleName { set; }
		bool Selected { get; set; }
		bool Visible { get; }
		bool IsDisposed { get; }
		Control.ControlCollection Controls { get; }
		void SuspendLayout();
		void ResumeLayout();
		void Dispose();
	}

	/// <summary>A menu of the host; a plug-in adds its own commands to the MenuCommands of the menu it is given.</summary>
	public interface IMenuCommand
	{
		IMenuCommand CreateMenuCommand(string strText, EventHandler evClick);
		IList<IMenuCommand> MenuCommands { get; }
		string Text { set; }
		bool Enabled { set; }
	}

	/// <summary>An entry of a host toolbar (separator or button).</summary>
	public interface IToolCommand
	{
	}

	public interface ISeperatorCommand : IToolCommand
	{
	}

	public enum ButtonStyle
	{
		Button
	}

	public interface IButtonCommand : IToolCommand
	{
		ButtonStyle ButtonStyle { set; }
		string Tooltip { set; }
		Image Image { set; }
		bool Enabled { set; }
		bool Pushed { set; }
	}

	/// <summary>The host's toolbar.</summary>
	public interface IToolControl
	{
		ISeperatorCommand CreateSeperatorCommand();
		IButtonCommand CreateButtonCommand(Image oImage, string strText, object oTag, EventHandler evClick);
		IList<IToolCommand> Commands { get; }
	}
}
