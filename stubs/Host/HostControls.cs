// Stand-in for the host application: its implementations of the GUI contracts
// (Zallevia.TORNETOR.Interfaces.Gui) on WinForms controls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.Interfaces.Gui;

namespace SBOX_M.Host
{
	/// <summary>A list that tells its owner about every entry added or removed.</summary>
	public class HostCollection<T> : Collection<T>
	{
		private readonly Action<int, T> m_dgtAdded;
		private readonly Action<T> m_dgtRemoved;

		public HostCollection(Action<int, T> dgtAdded, Action<T> dgtRemoved)
		{
			m_dgtAdded = dgtAdded;
			m_dgtRemoved = dgtRemoved;
		}

		protected override void InsertItem(int iIndex, T oItem)
		{
			base.InsertItem(iIndex, oItem);
			m_dgtAdded(iIndex, oItem);
		}

		protected override void RemoveItem(int iIndex)
		{
			T oItem = this[iIndex];
			base.RemoveItem(iIndex);
			m_dgtRemoved(oItem);
		}

		/// <summary>
		/// Unlike Collection&lt;T&gt;, which replaces the entry in place, a set here goes through
		/// RemoveItem and then InsertItem, so the owner hears of the old entry's removal and then
		/// of the new entry's insertion at the same index.
		/// </summary>
		protected override void SetItem(int iIndex, T oItem)
		{
			RemoveItem(iIndex);
			InsertItem(iIndex, oItem);
		}

		/// <summary>
		/// Collection&lt;T&gt;.Clear lands here, and the base version empties the list without
		/// calling RemoveItem, so entries are removed one at a time from the end to report each one
		/// to the owner.
		/// </summary>
		protected override void ClearItems()
		{
			while (Count > 0)
				RemoveItem(Count - 1);
		}
	}

	/// <summary>A page of a HostTabControl; Selected is its parent's SelectedTab.</summary>
	public class HostTabPage : TabPage, ITabPage
	{
		public Control Control { get { return this; } }
		public ImageList ImageList { get; set; }
		public string Title { get { return Text; } set { Text = value; } }

		public bool Selected
		{
			get { TabControl oParent = Parent as TabControl; return oParent != null && oParent.SelectedTab == this; }
			set { TabControl oParent = Parent as TabControl; if (value && oParent != null) oParent.SelectedTab = this; }
		}
	}

	/// <summary>A tab control of the frame window. SelectionChanging and SelectionChanged are raised
	/// (in this order) whenever the selected page differs from the one last reported.</summary>
	public class HostTabControl : ITabControl
	{
		private readonly TabControl m_oTabControl = new TabControl();
		private readonly HostCollection<ITabPage> m_oTabPages;
		private ITabPage m_oReportedTab = null;

		public event SelectTabHandler SelectionChanged;
		public event SelectTabHandler SelectionChanging;

		public HostTabControl()
		{
			m_oTabControl.Dock = DockStyle.Fill;
			m_oTabControl.ImageList = new ImageList();
			m_oTabPages = new HostCollection<ITabPage>(OnPageAdded, OnPageRemoved);
			m_oTabControl.SelectedIndexChanged += delegate { UpdateSelection(); };
		}

		public ITabPage CreateTabPage() { return new HostTabPage(); }
		public IList<ITabPage> TabPages { get { return m_oTabPages; } }
		public Control Control { get { return m_oTabControl; } }

		public ITabPage SelectedTab
		{
			get { return m_oTabControl.SelectedTab as ITabPage; }
			set { m_oTabControl.SelectedTab = (TabPage)value.Control; UpdateSelection(); }
		}

		/// <summary>Reports a change of the selected page (the WinForms control does not tell of every change, e.g. of its first page).</summary>
		public void UpdateSelection()
		{
			ITabPage oOldTab = m_oReportedTab, oNewTab = SelectedTab;
			if (oOldTab == oNewTab) return;
			if (SelectionChanging != null) SelectionChanging(this, oOldTab, oNewTab);
			m_oReportedTab = oNewTab;
			if (SelectionChanged != null) SelectionChanged(this, oOldTab, oNewTab);
		}

		private void OnPageAdded(int iIndex, ITabPage oPage)
		{
			TabPage oTabPage = (TabPage)oPage.Control;
			// a page bringing its own image list shows its image through the control's list
			if (oPage.ImageList != null && oTabPage.ImageIndex >= 0 && oTabPage.ImageIndex < oPage.ImageList.Images.Count)
			{
				m_oTabControl.ImageList.Images.Add(oPage.ImageList.Images[oTabPage.ImageIndex]);
				oTabPage.ImageIndex = m_oTabControl.ImageList.Images.Count - 1;
			}
			m_oTabControl.TabPages.Insert(iIndex, oTabPage);
		}

		private void OnPageRemoved(ITabPage oPage)
		{
			m_oTabControl.TabPages.Remove((TabPage)oPage.Control);
			UpdateSelection();
		}
	}

	/// <summary>A menu (a ToolStripMenuItem) whose MenuCommands are its drop-down items.</summary>
	public class HostMenuCommand : IMenuCommand
	{
		private readonly ToolStripMenuItem m_oItem;
		private readonly HostCollection<IMenuCommand> m_oMenuCommands;

		public HostMenuCommand(string strText, EventHandler evClick)
		{
			m_oItem = new ToolStripMenuItem(strText, null, evClick);
			m_oMenuCommands = new HostCollection<IMenuCommand>(
				(i, c) => m_oItem.DropDownItems.Insert(i, ((HostMenuCommand)c).Item),
				c => m_oItem.DropDownItems.Remove(((HostMenuCommand)c).Item));
		}

		public ToolStripMenuItem Item { get { return m_oItem; } }
		public IMenuCommand CreateMenuCommand(string strText, EventHandler evClick) { return new HostMenuCommand(strText, evClick); }
		public IList<IMenuCommand> MenuCommands { get { return m_oMenuCommands; } }
		public string Text { get { return m_oItem.Text; } set { m_oItem.Text = value; } }
		public bool Enabled { get { return m_oItem.Enabled; } set { m_oItem.Enabled = value; } }
	}

	public class HostSeperatorCommand : ISeperatorCommand
	{
		public readonly ToolStripItem Item = new ToolStripSeparator();
	}

	public class HostButtonCommand : IButtonCommand
	{
		public readonly ToolStripButton Item = new ToolStripButton();

		public HostButtonCommand(Image oImage, string strText, EventHandler evClick)
		{
			Item.Image = oImage;
			Item.ImageScaling = ToolStripItemImageScaling.None;
			Item.Text = strText;
			Item.DisplayStyle = (strText != null && strText.Length > 0) ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
			if (evClick != null) Item.Click += evClick;
		}

		public ButtonStyle ButtonStyle { set { Item.CheckOnClick = false; } }
		public string Tooltip { set { Item.ToolTipText = value; } }
		public Image Image { set { Item.Image = value; } }
		public bool Enabled { get { return Item.Enabled; } set { Item.Enabled = value; } }
		public bool Pushed { get { return Item.Checked; } set { Item.Checked = value; } }
	}

	/// <summary>The toolbar; Commands are the plug-in's entries, appended after the host's own.</summary>
	public class HostToolControl : IToolControl
	{
		private readonly ToolStrip m_oToolStrip;
		private readonly HostCollection<IToolCommand> m_oCommands;

		public HostToolControl(ToolStrip oToolStrip)
		{
			m_oToolStrip = oToolStrip;
			m_oCommands = new HostCollection<IToolCommand>((i, c) => m_oToolStrip.Items.Add(ItemOf(c)), c => m_oToolStrip.Items.Remove(ItemOf(c)));
		}

		private static ToolStripItem ItemOf(IToolCommand oCommand)
		{
			HostButtonCommand oButton = oCommand as HostButtonCommand;
			return oButton != null ? (ToolStripItem)oButton.Item : ((HostSeperatorCommand)oCommand).Item;
		}

		public ToolStrip ToolStrip { get { return m_oToolStrip; } }
		public ISeperatorCommand CreateSeperatorCommand() { return new HostSeperatorCommand(); }
		public IButtonCommand CreateButtonCommand(Image oImage, string strText, object oTag, EventHandler evClick) { return new HostButtonCommand(oImage, strText, evClick); }
		public IList<IToolCommand> Commands { get { return m_oCommands; } }
	}
}
