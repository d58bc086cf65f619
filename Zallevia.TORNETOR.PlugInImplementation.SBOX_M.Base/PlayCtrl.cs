/*
 * A WinForms user control that shows a device's name in a top bar and hosts a player control,
 * supplied by the device, in a panel that fills the rest. When loaded, it walks up its parent
 * chain to the nearest ancestor that implements ITabPage_BasicCtrl and re-raises that ancestor's
 * tab events as its own. Dispose walks the same chain to unsubscribe. oShowPlayCtrl_Selected
 * creates the player control on its first call, hooks it to the sequence's record-data event and
 * docks it; RemoveDevicePlayerCtrl undoes both steps. UI updates are marshalled to the UI thread
 * with Invoke, and the workers do nothing once the control is disposed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Management;
using System.Resources;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
/// <summary>
/// Implements ITabPage_BasicCtrl itself, so a PlayCtrl hosted inside another PlayCtrl would be
/// found by the parent walk as a tab-page ancestor.
/// </summary>
public class PlayCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl
   {
   /// <summary>
   /// Required designer variable.
   /// </summary>
   private System.ComponentModel.Container components = null;
   /// <summary>
   /// Docked Fill under the top bar; it is the only container for the device player control.
   /// </summary>
   private System.Windows.Forms.Panel m_oPnlVideoData;
   private System.Windows.Forms.Panel m_oPnlTop;
   private System.Windows.Forms.Label m_oLblDeviceName;
   private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
   /// <summary>
   /// Supplies both the player control and the display name, and is set to null in Dispose(true).
   /// </summary>
   private Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.IDevice m_itfDevice;
   /// <summary>
   /// Provides the plug-in module used for help registration and the MultiSequenz whose
   /// DisplayRecordData event feeds the player control.
   /// </summary>
   private SingleSequenz m_oSingleSequenz;
   /// <summary>
   /// Created lazily: it stays null until the first oShowPlayCtrl_Selected call and becomes null
   /// again after RemoveDevicePlayerCtrl.
   /// </summary>
   private Control m_oDevicePlayerCtrl;
   /// <summary>
   /// When false, DisplayUpdateControls and DisplayUpdate_Raise return at once, but UpdateData
   /// still refreshes the label.
   /// </summary>
   protected bool m_bEnableDisplayUpdate = true;
   /// <summary>
   /// Set only in Dispose(true); the worker methods and oShowPlayCtrl_Selected check it so they
   /// skip work on a torn-down control.
   /// </summary>
   protected bool m_bIsDisposed;
   //-------------------------------------------------------------------------
   public PlayCtrl(
      SingleSequenz  oSingleSequenz,
      IDevice         itfDevice)
      {
      //--------------------------------------------
      if( oSingleSequenz == null)
         {
         // Checked before any field is stored, so a failed construction leaves no partial state.
         throw new ArgumentNullException("SingleSequenz oSingleSequenz", "PlayCtrl(): Contructor was called with null reference");
         }
      //--------------------------------------------
      if( (Object) itfDevice == null)
         {
         // Casting to Object makes this a plain reference comparison.
         throw new ArgumentNullException("IDevice itfDevice", "PlayCtrl(): Contructor was called with null reference");
         }
      //--------------------------------------------
      m_oSingleSequenz = oSingleSequenz;
      m_itfDevice = itfDevice;
      m_oDevicePlayerCtrl = null;
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      //--------------------------------------------
      // Add call to help function so that help text is always avaliable through browser window
      IHelp_Provider itfHelp = (IHelp_Provider) m_oSingleSequenz.PlugInModule;
      // The plug-in module must implement IHelp_Provider; otherwise the cast throws
      // InvalidCastException after InitializeComponent has already run.
      itfHelp.AddHelpSupport(this); // i.e. this userctrl
      //--------------------------------------------
      }
   //-------------------------------------------------------------------------
   ~PlayCtrl()
      {
      // The finalizer passes false, so the help removal, the player teardown and the
      // unsubscribes only run from an explicit Dispose call.
      this.Dispose(false);
      }
   //-------------------------------------------------------------------------
   // Override dispose method to ensure help support is removed
   protected override void Dispose(bool disposing)
      {
      //------------------------------------------
      if( m_bIsDisposed == false && disposing)
         {
         // The flag is set first, so a second Dispose(true) call skips the whole teardown block.
         m_bIsDisposed = true;
         //------------------------------------------
         IHelp_Host_V0102 itfHelp = m_oSingleSequenz; // i.e. cast to interface
         //------------------------------------------
         if( (Object) itfHelp != null)
            {
            ((IHelp_Provider_V0102) itfHelp).RemoveHelpSupport(this);
            }
         else
            {
            // Reached only when m_oSingleSequenz is null, because the assignment above needs no
            // runtime cast.
            Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }
         // This must run before m_oSingleSequenz is cleared, because RemoveDevicePlayerCtrl reads
         // its MultiSequenz to unsubscribe the player.
         RemoveDevicePlayerCtrl();
         m_oDevicePlayerCtrl = null;
         //------------------------------------------
         Control oKnownParent = null;
         //------------------------------------------
         Control oControlParent = Parent;
         //------------------------------------------
         while( oControlParent != null && oKnownParent == null)
            {
            // This is the same search as in PlayCtrl_Load, so the handlers are removed from the
            // same ancestor they were added to, as long as the parent chain has not changed.
            if( oControlParent is ITabPage_BasicCtrl)
               {
               oKnownParent = oControlParent;
               }
            else 
               { 
               oControlParent = oControlParent.Parent;
               }
            }
         //------------------------------------------
         if( oKnownParent != null)
            {
            // Removing a freshly built delegate works because delegate equality compares the
            // target and the method, not the delegate instance.
            ITabPage_BasicCtrl itfKnownParent = (ITabPage_BasicCtrl) oKnownParent;
            //------------------------------------------
            itfKnownParent.SelectedIndexChanged -= new EventHandler(this.OnSelectedIndexChanged);
            itfKnownParent.TabPageSelected -= new EventHandler(this.OnTabPageSelected);
            itfKnownParent.TabPageDeSelected -= new EventHandler(this.OnTabPageDeSelected);
            }
            //------------------------------------------
         m_oSingleSequenz = null;
         m_itfDevice = null;
         //------------------------------------------
         }
      //------------------------------------------
      if( disposing)
         {
         if( components != null)
            {
            components.Dispose();
            }
         }
      //------------------------------------------
      base.Dispose(disposing);
      }
   //-------------------------------------------------------------------------
   private void InitializeComponent()
      {
      ResourceManager oResManager = new ResourceManager(typeof(PlayCtrl));
      this.m_oPnlVideoData = new System.Windows.Forms.Panel();
      this.m_oPnlTop = new System.Windows.Forms.Panel();
      this.m_oLblDeviceName = new System.Windows.Forms.Label();
      this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
      this.m_oPnlTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_oPnlVideoData
      // 
      this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_oPnlVideoData.Location = new System.Drawing.Point(0, 24);
      this.m_oPnlVideoData.Name = "m_oPnlVideoData";
      this.m_oPnlVideoData.Size = new System.Drawing.Size(640, 321);
      this.m_oPnlVideoData.TabIndex = 14;
      // 
      // m_oPnlTop
      // 
      this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
      this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
      this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
      this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
      this.m_oPnlTop.Name = "m_oPnlTop";
      this.m_oPnlTop.Size = new System.Drawing.Size(640, 24);
      this.m_oPnlTop.TabIndex = 15;
      // 
      // m_oLblDeviceName
      // 
      this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
      this.m_oLblDeviceName.Name = "m_oLblDeviceName";
      this.m_oLblDeviceName.Size = new System.Drawing.Size(616, 20);
      this.m_oLblDeviceName.TabIndex = 2;
      this.m_oLblDeviceName.Text = "Name";
      this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_oPBoxDeviceCtrl
      // 
      this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(oResManager.GetObject("m_oPBoxDeviceCtrl.Image")));
      this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
      this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
      this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
      this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.m_oPBoxDeviceCtrl.TabIndex = 3;
      this.m_oPBoxDeviceCtrl.TabStop = false;
      // 
      // PlayCtrl
      // 
      this.Controls.Add(this.m_oPnlVideoData);
      this.Controls.Add(this.m_oPnlTop);
      this.Name = "PlayCtrl";
      this.Size = new System.Drawing.Size(640, 345);
      this.Load += new System.EventHandler(this.PlayCtrl_Load);
      this.m_oPnlTop.ResumeLayout(false);
      this.ResumeLayout(false);

      }
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   private void PlayCtrl_Load(object sender, System.EventArgs e)
      {
      // Subscription happens on Load rather than in the constructor because Parent is only set
      // after the control is added to a container.
      Control oKnownParent = null;
      //------------------------------------------
      Control oControlParent = Parent;
      //------------------------------------------
      while( oControlParent != null && oKnownParent == null)
         {
         // For example, if PlayCtrl sits in a plain Panel inside a tab control that implements the
         // interface, the first pass fails on the Panel and the second pass moves up and finds the
         // tab control.
         if( oControlParent is ITabPage_BasicCtrl)
            {
            oKnownParent = oControlParent;
            }
         else 
            { 
            oControlParent = oControlParent.Parent;
            }
         }
      //------------------------------------------
      if( oKnownParent != null)
         {
         // If no ancestor matches, no tab events are forwarded, and TabPageSelected never triggers
         // the label refresh.
         ITabPage_BasicCtrl itfKnownParent = (ITabPage_BasicCtrl) oKnownParent;
         //------------------------------------------
         itfKnownParent.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
         itfKnownParent.TabPageSelected += new EventHandler(this.OnTabPageSelected);
         itfKnownParent.TabPageDeSelected += new EventHandler(this.OnTabPageDeSelected);
         }
      }
   //-------------------------------------------------------------------------
   public void RemoveDevicePlayerCtrl()
      {
      //-----------------------
      if( m_oDevicePlayerCtrl != null)
         {
         // The control is disposed before it is removed from the panel; the Contains check keeps
         // Remove from running on a control the panel no longer holds.
         m_oDevicePlayerCtrl.Dispose();
         //--------------------------
         if( m_oPnlVideoData.Controls.Contains(m_oDevicePlayerCtrl))
            {
            m_oPnlVideoData.Controls.Remove(m_oDevicePlayerCtrl);
            }
         //--------------------------
         try
            {
            // The `as` cast gives null for player controls that do not implement
            // IDevice_PlayerCtrl; for those, oShowPlayCtrl_Selected never subscribed anything. Any
            // exception from the unsubscribe is swallowed, so the field is still cleared below.
            IDevice_PlayerCtrl itfDevicePlayerCtrl = m_oDevicePlayerCtrl as IDevice_PlayerCtrl;
            //-----------------
            if( itfDevicePlayerCtrl != null && m_oSingleSequenz.MultiSequenz != null && itfDevicePlayerCtrl != null)
               {
               m_oSingleSequenz.MultiSequenz.DisplayRecordData -= new DisplayData( itfDevicePlayerCtrl.OnDisplayRecordData);
               }
            }
         catch
            {
            }
         //--------------------------
         m_oDevicePlayerCtrl = null;
         //--------------------------
         }
      }
   //-------------------------------------------------------------------------
   public virtual void OnLanguageChanged(System.Object sender, System.EventArgs e)
      {
      // Virtual, so derived controls can add their own handling when the language changes.
      Translate();
      }
   //-------------------------------------------------------------------------
   protected void Translate()
      {
      //---------------------------------
      Interfaces.IDevicePlugInModule_SBOX_M itfPlugInModule = m_oSingleSequenz.PlugInModule;
      }
   //-------------------------------------------------------------------------
   public event EventHandler SelectedIndexChanged;
   //-------------------------------------------------------------------------
   public event EventHandler TabPageSelected;
   //-------------------------------------------------------------------------
   public event EventHandler TabPageDeSelected;
   //-------------------------------------------------------------------------
   public void LoadPreferences(string strFamilyPath)
      {
      }
   //-------------------------------------------------------------------------
   public void SavePreferences(string strFamilyPath)
      {
      }
   //-------------------------------------------------------------------------
   public bool EnableDisplayUpdate
      { 
      // The value only gates the display-update path; UpdateData and tab selection ignore it.
      get 
         {
         return m_bEnableDisplayUpdate;
         }
      set
         {
         m_bEnableDisplayUpdate = value;
         }
      }
   //-------------------------------------------------------------------------
   public virtual void DisplayUpdateControls()
      {
      //--------------------------------------------
      if( m_bEnableDisplayUpdate == false)
         {
         // When updates are disabled, even the embedded player control is not refreshed.
         return;
         }
      //---------------------------------
      if( this.InvokeRequired)
         {
         // Invoke blocks the calling thread until the worker has run on the UI thread, then
         // returns so the worker is not run a second time here.
         this.Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
         return;
         }
      //---------------------------------
      DisplayUpdateControls_Worker();
      }
   //-------------------------------------------------------------------------
   protected void DisplayUpdateControls_Worker()
      {
      //---------------------------------
      if( m_bIsDisposed == true)
         {
         // This guard is needed because a marshalled call can arrive after Dispose(true) has
         // already run.
         return;
         }
      //---------------------------------
      if( m_oDevicePlayerCtrl != null && m_oDevicePlayerCtrl is ITabPage_BasicCtrl)
         {
         ((ITabPage_BasicCtrl) m_oDevicePlayerCtrl).DisplayUpdateControls();
         }
      //---------------------------------
      UpdateData(false);
      // The order is: the player control refreshes first, then the label, then the DisplayUpdate
      // subscribers, so subscribers see the updated state.
      DisplayUpdate_Raise();
      }
   //-------------------------------------------------------------------------
   public event EventHandler DisplayUpdate;
   //-------------------------------------------------------------------------
   public void DisplayUpdate_Raise()
      {
      //---------------------------------
      if( m_bEnableDisplayUpdate == false)
         {
         return;
         }
      //--------------------------------------------
      if( DisplayUpdate != null)
         {
         // Handlers receive null EventArgs, so they must not read members of e.
         DisplayUpdate(this, null);
         }
      }
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   private void OnSelectedIndexChanged(object sender, EventArgs e)
      {
      //---------------------------------
      if( SelectedIndexChanged != null)
         {
         // The ancestor's sender and arguments are forwarded unchanged, so subscribers see the tab
         // control, not this PlayCtrl, as the sender.
         SelectedIndexChanged(sender, e);
         }
      }
   //-------------------------------------------------------------------------
   private void OnTabPageSelected(object sender, EventArgs e)
      {
      //---------------------------------
      UpdateData(false); // update only user interface not external connections
      //---------------------------------
      if( TabPageSelected != null)
         {
         // The label is refreshed before subscribers are notified, so they see the current device
         // name.
         TabPageSelected(sender, e);
         }
      }
   //-------------------------------------------------------------------------
   private void OnTabPageDeSelected(object sender, EventArgs e)
      {
      //---------------------------------
      if( TabPageDeSelected != null)
         {
         TabPageDeSelected(sender, e);
         }
      }
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   protected delegate void UpdateDataInvoker(bool saveandvalidate);
   /// <summary>
   /// Virtual; off the UI thread, the bool is boxed into an object array and passed through the
   /// UpdateDataInvoker delegate to the worker.
   /// </summary>
   public virtual void UpdateData(bool saveandvalidate)
      {
      //---------------------------------
      if( this.InvokeRequired)
         {
         UpdateDataInvoker oInvoker = new UpdateDataInvoker(this.UpdateData_Worker);
         //---------------------------------
         Object[] props = { (Object) saveandvalidate };
         //---------------------------------
         this.Invoke( oInvoker, props);
         //---------------------------------
         return;
         }
      //---------------------------------
      UpdateData_Worker(saveandvalidate);
      }
   //-------------------------------------------------------------------------
   protected void UpdateData_Worker(bool saveandvalidate)
      {
      //---------------------------------
      if( m_bIsDisposed == true)
         {
         // This guard also covers calls marshalled through Invoke that land after disposal.
         return;
         }
      //---------------------------------
      if( saveandvalidate == true)
         {
         // A true argument returns without any change. A false argument refreshes the label from
         // the device, which must also implement IDevice_NetworkProperties or the cast throws.
         return;
         }
      //---------------------------------
      m_oLblDeviceName.Text = ((IDevice_NetworkProperties) m_itfDevice).GetDisplayName();
      }
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   //-------------------------------------------------------------------------
   public Size oShowPlayCtrl_Selected(Control oParent, Rectangle oRectShow)
      {
      //------------------------
      if( m_bIsDisposed == true)
         {
         // A disposed control reports an empty size and shows nothing.
         return new Size(0,0);
         }
      //------------------------
      if( Dock == DockStyle.None)
         {
         // The control positions itself only when it is not docked, and it takes only the width.
         // For example, a rectangle at (10,20) sized 800x600 gives Location (10,20) and Width 800,
         // while Height stays at its current value (345 from the designer).
         Location = oRectShow.Location;
         //------------------------
         Width = oRectShow.Width; // aspect ratio should be maintained by owner
         }
      //------------------------
      if( m_oDevicePlayerCtrl == null)
         {
         // The player control is created only when the field is null. If GetNewPlayCtrl returns
         // null, the next call tries again.
         m_oDevicePlayerCtrl = m_itfDevice.GetNewPlayCtrl();
         //------------------------
         IDevice_PlayerCtrl itfDevicePlayerCtrl = m_oDevicePlayerCtrl as IDevice_PlayerCtrl;
         //-----------------
         if( itfDevicePlayerCtrl != null && m_oSingleSequenz.MultiSequenz != null)
            {
            // This subscription is paired with the unsubscribe in RemoveDevicePlayerCtrl, which
            // rebuilds the same delegate.
            m_oSingleSequenz.MultiSequenz.DisplayRecordData += new DisplayData( itfDevicePlayerCtrl.OnDisplayRecordData);
            }
         }
      //------------------------
      //------------------------
      if( m_oDevicePlayerCtrl != null)
         {
         // The Contains check prevents adding the control twice on repeated selections.
         if( m_oPnlVideoData.Controls.Contains(m_oDevicePlayerCtrl) == false)
            {
            m_oPnlVideoData.Controls.Add(m_oDevicePlayerCtrl);
            }
         m_oDevicePlayerCtrl.Parent = m_oPnlVideoData;
         // Fill docking makes the player control track the video panel's size, so later resizes
         // need no handling here.
         m_oDevicePlayerCtrl.Dock = DockStyle.Fill;
         m_oDevicePlayerCtrl.Show();
         }
      //------------------------
      UpdateData(false);
      // Update repaints invalidated areas at once instead of waiting for the message loop.
      Update();
      //------------------------
      return Size;
      } // oShowPlayCtrl_Selected
   } // class PlayCtrl
} // namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
