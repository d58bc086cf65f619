/*
 * Tab page that holds a MultiSequenz reference and passes display refreshes down to its child
 * controls. An existing page can be pointed at another MultiSequenz and tree node instead of
 * building a new page. DisplayUpdateControls runs on the UI thread, asks each direct child
 * implementing ITabPage_BasicCtrl to refresh, then raises DisplayUpdate. AddEventHandlers
 * subscribes by reflection to selection events on the current Parent. OnSelectedIndexChanged turns
 * the parent's index changes into one TabPageSelected or TabPageDeSelected per real transition.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using System.Reflection;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
  public class TabPage_ArchiveRecord : System.Windows.Forms.TabPage, ITabPage_ArchiveRecord, ITabPage_BasicCtrl_V0101
  {
    #region Constructor
    /// <summary>
    /// Throws ArgumentNullException when oMultiSequenz is null, so a constructed page always starts
    /// with a MultiSequenz; the tab name is used as both Name and caption.
    /// </summary>
    public TabPage_ArchiveRecord(string strTabName, Base.MultiSequenz oMultiSequenz)
    {
      if (oMultiSequenz == null)
        throw new ArgumentNullException("MultiSequenz oMultiSequenz", "TabPage_ArchiveRecord(): Contructor was called with null reference");

      this.Name = strTabName;
      this.Text = strTabName;
      this.m_oMultiSequenz = oMultiSequenz; //Reference to the MultiSequenz
    }

    ~TabPage_ArchiveRecord()
    {
      this.m_oMultiSequenz = null;
    }

    /// <summary>
    /// This public Dispose hides the Component one, so it only runs when called through a
    /// TabPage_ArchiveRecord reference; the finalizer does not call it.
    /// </summary>
    public void Dispose()
    {
      // Detaching runs first because RemoveEventHandlers finds the events through the current
      // Parent; if Parent is null here, nothing is detached.
      this.RemoveEventHandlers();

      //Delete all Controls
      try
      {
        // Walks backwards so that removing a child does not shift the indices of children not yet
        // visited. Only children implementing ITabPage_BasicCtrl are hidden, disposed and removed,
        // and any exception is swallowed so base.Dispose still runs.
        for (int i = this.Controls.Count - 1; i >= 0; i--)
        {
          Control c = this.Controls[i];

          if (c is ITabPage_BasicCtrl)
          {
            c.Hide();
            c.Dispose();
            if (this.Controls.Contains(c))
              this.Controls.Remove(c);

            c = null;
          }
        }
      }
      catch
      { }

      base.Dispose();
    }
    #endregion

    #region Access
    /// <summary>
    /// Returns false and changes nothing when the new MultiSequenz is null; the tree node goes into
    /// Tag. Display updates are off during the swap and are on when it returns true, whatever their
    /// earlier setting.
    /// </summary>
    public bool ReUseTabPage(string strTabName_New, TreeNode oTreeNode_New, Base.MultiSequenz oMultiSequenz_New)
    {
      if (oMultiSequenz_New == null)
        return false;

      this.m_bEnableDisplayUpdate = false;

      //New references
      this.m_oMultiSequenz = oMultiSequenz_New;

      //New Member
      this.Name = strTabName_New;
      this.Text = strTabName_New;
      this.Tag = oTreeNode_New;

      this.m_bEnableDisplayUpdate = true;

      return true;
    }

    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz MultiSequenz
    {
      get { return m_oMultiSequenz; }
    }
    #endregion

    #region Preferences
    public void LoadPreferences(string strFamilyPath)
    {
    }

    public void SavePreferences(string strFamilyPath)
    {
    }
    #endregion

    #region DisplayUpdateControls
    public bool EnableDisplayUpdate
    {
      get { return m_bEnableDisplayUpdate; }
      set { m_bEnableDisplayUpdate = value; }
    }

    public virtual void DisplayUpdateControls()
    {
      if (!m_bEnableDisplayUpdate)
        return;

      // From a non-UI thread the worker is marshalled with the blocking Invoke, so the caller
      // waits until all children have refreshed.
      if (this.InvokeRequired)
        this.Invoke(new System.Windows.Forms.MethodInvoker(DisplayUpdateControls_Worker));
      else
        DisplayUpdateControls_Worker();
    }

    protected void DisplayUpdateControls_Worker()
    {
      int iControlCount = this.Controls.Count;
      // The child count is read once, and DisplayUpdate is raised only after the loop over
      // children ends.
      for (int jx = 0; jx < iControlCount; jx++)
      {
        ITabPage_BasicCtrl iTpbc = this.Controls[jx] as ITabPage_BasicCtrl;
        if (iTpbc != null)
          iTpbc.DisplayUpdateControls();
      }
      DisplayUpdate_Raise();
    }

    public event EventHandler DisplayUpdate;

    public void DisplayUpdate_Raise()
    {
      if (!this.m_bEnableDisplayUpdate)
        return;

      // Handlers receive a null EventArgs, not EventArgs.Empty.
      if (this.DisplayUpdate != null)
        this.DisplayUpdate(this, null);
    }
    #endregion

    #region EventHandlers (Attach)
    public void AddEventHandlers()
    {
      // Removing first keeps repeated calls from subscribing the same handler twice; events are
      // looked up by name, so any the Parent lacks are skipped.
      RemoveEventHandlers();

      //Add EventHandler to Parent
      if (this.Parent != null)
      {
        EventInfo oEvent = null;
        oEvent = this.Parent.GetType().GetEvent("SelectedIndexChanged");
        if (oEvent != null)
          oEvent.AddEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));

        oEvent = this.Parent.GetType().GetEvent("TabPageSelected");
        if (oEvent != null)
          oEvent.AddEventHandler(this.Parent, new EventHandler(OnTabPageSelected));

        oEvent = this.Parent.GetType().GetEvent("TabPageDeSelected");
        if (oEvent != null)
          oEvent.AddEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
      }
    }

    public void RemoveEventHandlers()
    {
      //Remove EventHandler from Parent
      if (this.Parent != null)
      {
        // A new delegate over the same method and target matches the one added earlier, so removal
        // needs no stored delegate.
        EventInfo oEvent = this.Parent.GetType().GetEvent("SelectedIndexChanged");
        if (oEvent != null)
          oEvent.RemoveEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));

        oEvent = this.Parent.GetType().GetEvent("TabPageSelected");
        if (oEvent != null)
          oEvent.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageSelected));

        oEvent = this.Parent.GetType().GetEvent("TabPageDeSelected");
        if (oEvent != null)
          oEvent.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
      }
    }
    #endregion

    #region EventHandlers (Defs)
    public event EventHandler SelectedIndexChanged;
    public event EventHandler TabPageSelected;
    public event EventHandler TabPageDeSelected;
    #endregion

    #region Doings on Event
    /// <summary>
    /// Subscribers see the parent's change first; then, if the sender is a TabControl,
    /// m_bIsSelected is compared with whether this page is now SelectedTab. Example: switching from
    /// page A to page B raises TabPageDeSelected on A and TabPageSelected on B, and a later change
    /// that leaves B selected raises nothing for B.
    /// </summary>
    protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.SelectedIndexChanged != null)
        this.SelectedIndexChanged(sender, e);

      TabControl tbc = sender as TabControl;
      if (tbc != null)
      {
        if (tbc.SelectedTab == this)
        {
          if (!this.m_bIsSelected)
          {
            this.m_bIsSelected = true;
            OnTabPageSelected(sender, e);
          }
        }
        else
        {
          if (this.m_bIsSelected)
          {
            this.m_bIsSelected = false;
            OnTabPageDeSelected(sender, e);
          }
        }
      }
    }

    protected virtual void OnTabPageSelected(object sender, EventArgs e)
    {
      if (this.TabPageSelected != null)
        this.TabPageSelected(sender, e);
    }

    protected virtual void OnTabPageDeSelected(object sender, EventArgs e)
    {
      if (this.TabPageDeSelected != null)
        this.TabPageDeSelected(sender, e);
    }
    #endregion

    #region Members
    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz m_oMultiSequenz = null;
    protected bool m_bEnableDisplayUpdate = true;
    protected bool m_bIsSelected = false;
    #endregion
  }
}
