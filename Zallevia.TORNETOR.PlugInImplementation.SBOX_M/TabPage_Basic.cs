/*
 * Tab page with the same display-refresh and selection-tracking behaviour as the archive-record
 * page, but without a MultiSequenz. DisplayUpdateControls refreshes each direct child implementing
 * ITabPage_BasicCtrl on the UI thread, then raises DisplayUpdate. AddEventHandlers subscribes by
 * reflection to the Parent's selection events and remembers that parent. As a result,
 * RemoveEventHandlers, which Dispose calls again, detaches from that same control even after the
 * page has been removed or moved.
 */
using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using System.Reflection;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
  public class TabPage_Basic : TabPage, ITabPage_BasicCtrl_V0101
  {
    #region Constructor
    public TabPage_Basic(string strTabName)
    {
      this.Name = strTabName;
      this.Text = strTabName;
    }

    ~TabPage_Basic()
    {
      // Passing false means the finalizer does not touch Parent or the event subscriptions.
      this.Dispose(false);
    }

    /// <summary>
    /// Handlers are detached from the control they were attached to, even when Parent
    /// has already been cleared.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        this.RemoveEventHandlers();
        // base.Dispose runs in both cases; only the handler removal depends on disposing.
        base.Dispose(disposing);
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

      if (this.InvokeRequired)
        this.Invoke(new System.Windows.Forms.MethodInvoker(DisplayUpdateControls_Worker));
      else
        DisplayUpdateControls_Worker();
    }

    protected void DisplayUpdateControls_Worker()
    {
      int iControlCount = this.Controls.Count;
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
      if (!m_bEnableDisplayUpdate)
        return;

      if (this.DisplayUpdate != null)
        this.DisplayUpdate(this, null);
    }
    #endregion

    #region EventHandlers (Attach)
    public void AddEventHandlers()
    {
      // Removing first drops any earlier subscription, including one on a previous parent, so
      // calling this again after reparenting leaves handlers on the new parent only.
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
        // Recorded only when there was a Parent; with no Parent nothing is attached, and
        // m_oEventParent stays null after the preceding RemoveEventHandlers.
        m_oEventParent = this.Parent;
      }
    }

    /// <summary>
    /// Remove EventHandlers from Parent
    /// </summary>
    public void RemoveEventHandlers()
    {
      //Remove EventHandler from Parent
      Control oParent = (m_oEventParent != null) ? m_oEventParent : this.Parent;
      // The remembered parent takes priority over the current one, and Parent is used only when
      // nothing was remembered; events that control lacks are skipped.
      if (oParent != null)
      {
        EventInfo oEvent = oParent.GetType().GetEvent("SelectedIndexChanged");
        if (oEvent != null)
          oEvent.RemoveEventHandler(oParent, new EventHandler(OnSelectedIndexChanged));

        oEvent = oParent.GetType().GetEvent("TabPageSelected");
        if (oEvent != null)
          oEvent.RemoveEventHandler(oParent, new EventHandler(OnTabPageSelected));

        oEvent = oParent.GetType().GetEvent("TabPageDeSelected");
        if (oEvent != null)
          oEvent.RemoveEventHandler(oParent, new EventHandler(OnTabPageDeSelected));
      }
      // Cleared even when nothing was detached, so the next call falls back to Parent.
      m_oEventParent = null;
    }
    #endregion

    #region EventHandlers (Defs)
    public event EventHandler SelectedIndexChanged;
    public event EventHandler TabPageSelected;
    public event EventHandler TabPageDeSelected;
    #endregion

    #region Doings on Event
    /// <summary>
    /// Forwards the parent's change first, then raises TabPageSelected or TabPageDeSelected only
    /// when this page's selected state actually flips; senders that are not a TabControl leave
    /// m_bIsSelected unchanged.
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
    protected bool m_bEnableDisplayUpdate = true;
    protected bool m_bIsSelected = false;
    /// <summary>
    /// Control the handlers were attached to; null when no subscription is recorded.
    /// </summary>
    private Control m_oEventParent = null;
    #endregion
  }
}
