using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Zallevia.TORNETOR.Interfaces.DeviceNetwork.PlugInInterface;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
  /// <summary>
  /// Base user control placed on plug-in tab pages; it gets the plug-in module for help support and
  /// access to the active MultiSequenz and DeviceManager.
  /// </summary>
  public class TabPage_BasicCtrl : System.Windows.Forms.UserControl, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl
  {
    #region Constructor
    /// <summary>
    /// Without a module, PlugInModule is null and both active-object properties return null.
    /// </summary>
    public TabPage_BasicCtrl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The module is stored before InitializeComponent, and AddHelpSupport runs after it so it sees
    /// the initialized control.
    /// </summary>
    public TabPage_BasicCtrl(PlugInModule_SBOX_M oPlugInModule)
    {
      if (oPlugInModule == null)
        throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TabPage_BasicCtrl(): Contructor was called with null reference");

      this.m_oPlugInModule = oPlugInModule;

      InitializeComponent();

      this.m_oPlugInModule.AddHelpSupport(this);
    }

    ~TabPage_BasicCtrl()
    {
    this.Dispose(false);
    }


    /// <summary>
    /// The module reference is cleared only after base.Dispose, so it stays available during base
    /// disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
    base.Dispose(disposing);
    this.m_oPlugInModule = null;
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Name = "TabPage_BasicCtrl";
      this.Size = new System.Drawing.Size(232, 128);
    }
    #endregion
    #endregion

    #region Access
    public PlugInModule_SBOX_M PlugInModule
    {
      get { return this.m_oPlugInModule; }
    }
    #endregion

    #region Preferences
    public virtual void LoadPreferences(string strFamilyPath)
    {
    }

    public virtual void SavePreferences(string strFamilyPath)
    {
    }
    #endregion

    #region References
    /// <summary>
    /// Returns the currently active MultiSequenz-Object
    /// </summary>
    /// <value>Current active MultiSequenz-Object (NULL = No active MultiSequenz )</value>
    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.MultiSequenz ActiveMultiSequenz
    {
      get
      {
        if (this.m_oPlugInModule == null)
          return null;

        return this.m_oPlugInModule.ActiveMultiSequenz;
      }
    }

    /// <summary>
    /// Returns the currently active DeviceManger-Object
    /// </summary>
    /// <value>Current active Devicemanager-Object (NULL = No active MultiSequenz or DeviceManager )</value>
    public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.DeviceManager ActiveDeviceManager
    {
      // Null when there is no module or no active MultiSequenz; the DeviceManager is read fresh on
      // each call and never cached.
      get
      {
        if (this.m_oPlugInModule == null)
          return null;

        if (this.m_oPlugInModule.ActiveMultiSequenz == null)
          return null;

        return this.m_oPlugInModule.ActiveMultiSequenz.DeviceManager;
      }
    }
    #endregion

    #region DisplayUpdateControls
    public bool EnableDisplayUpdate
    {
      get { return m_bEnableDisplayUpdate; }
      set { m_bEnableDisplayUpdate = value; }
    }

    /// <summary>
    /// Returns at once while updates are disabled; otherwise marshals the refresh onto the UI
    /// thread because device events can arrive on other threads.
    /// </summary>
    public virtual void DisplayUpdateControls()
    {
      if (!m_bEnableDisplayUpdate)
        return;

      if (this.InvokeRequired)
        this.Invoke(new System.Windows.Forms.MethodInvoker(DisplayUpdateControls_Worker));
      else
        DisplayUpdateControls_Worker();
    }

    /// <summary>
    /// Nested ITabPage_BasicCtrl children are refreshed recursively before this control raises
    /// DisplayUpdate.
    /// </summary>
    protected virtual void DisplayUpdateControls_Worker()
    {
      int iControlCount = this.Controls.Count;
      for (int jx = 0; jx < iControlCount; jx++)
      {
       Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl iTpbc = this.Controls[jx] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl;
        if (iTpbc != null)
          iTpbc.DisplayUpdateControls();
      }
      DisplayUpdate_Raise();
    }

    public event EventHandler DisplayUpdate;

    public virtual void DisplayUpdate_Raise()
    {
      if (!m_bEnableDisplayUpdate)
        return;

      if (this.DisplayUpdate != null)
        this.DisplayUpdate(this, null);
    }
    #endregion

    #region EventHandlers
    /// <summary>
    /// This method is called if the PlugIn-Module gets a NetworkStateChanged-Event from the Devicemanager
    /// </summary>
    public virtual void OnNetworkStateChanged(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
    {
      // Every device network notification leads to a full refresh, and that refresh still respects
      // EnableDisplayUpdate.
      DisplayUpdateControls();
    }

    /// <summary>
    /// This method is called if the PlugIn-Module gets a DeviceAddedToNetwork-Event from the Devicemanager
    /// </summary>
    public virtual void OnDeviceAddedToNetwork(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
    {
      DisplayUpdateControls();
    }

    /// <summary>
    /// This method is called if the PlugIn-Module gets a NetworkListChanged-Event from the Devicemanager
    /// </summary>
    public virtual void OnNetworkListChanged(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
    {
      DisplayUpdateControls();
    }

    /// <summary>
    /// This method is called if the PlugIn-Module gets a DeviceRemovedFromNetwork-Event from the Devicemanager
    /// </summary>
    public virtual void OnDeviceRemovedFromNetwork(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.DeviceManager_EventArgs e)
    {
      DisplayUpdateControls();
    }

    /// <summary>
    /// This method is called if the PlugIn-Module gets a RecordControlDisplayUpdate-Event from the Devicemanager or MessageSequenz
    /// </summary>
    public virtual void OnRecordControlDisplayUpdate(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RecordControlStatusEventArgs e)
    {

    }

    /// <summary>
    /// This method is called if the PlugIn-Module gets a RecordControlArchivate-Event from the Devicemanager or MessageSequenz
    /// </summary>
    public virtual void OnRecordControlArchivate(object sender, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.RecordControlStatusEventArgs e)
    {
    }
    #endregion

    #region EventHandlers (Defs)
    public event EventHandler SelectedIndexChanged;
    public event EventHandler TabPageSelected;
    public event EventHandler TabPageDeSelected;
    #endregion

    #region Doings on Event
    /// <summary>
    /// Unlike the tab pages, this control raises only SelectedIndexChanged here and keeps no
    /// selection state; m_bIsSelected is never changed in this class.
    /// </summary>
    protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
    {
      if (this.SelectedIndexChanged != null)
        this.SelectedIndexChanged(sender, e);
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
    protected PlugInModule_SBOX_M m_oPlugInModule = null;
    protected bool m_bIsSelected = false;
    private System.ComponentModel.Container components = null;
    protected bool m_bEnableDisplayUpdate = true;
    #endregion
  }
}
