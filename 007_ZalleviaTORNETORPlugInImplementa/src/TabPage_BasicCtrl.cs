/*
 * Base tab-page control for a plug-in module: it keeps the owning module, registers help support
 * when built with one and removes it on dispose. Refreshes go through DisplayUpdateControls, which
 * moves to the UI thread, refreshes child controls that implement the same interface, then raises
 * DisplayUpdate. One flag, m_bEnableDisplayUpdate, gates both the refresh and the event. Network
 * handlers lead into the same refresh, while the preference and record-control hooks are empty
 * virtuals.
 */
using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	public class TabPage_BasicCtrl : System.Windows.Forms.UserControl, Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl
	{
		public event System.EventHandler SelectedIndexChanged;
		public event System.EventHandler TabPageSelected;
		public event System.EventHandler TabPageDeSelected;
		
		protected PlugInModule_SBOX_M m_oPlugInModule = null;
		protected bool m_bIsSelected = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TabPage_BasicCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// The module is checked before InitializeComponent, so a null argument fails before
		/// designer setup or help registration.
		/// </summary>
		public TabPage_BasicCtrl(PlugInModule_SBOX_M oPlugInModule)
		{
			// check arguments
			if(oPlugInModule == null) throw new System.ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "TabPage_BasicCtrl(): Contructor was called with null reference");

			m_oPlugInModule = oPlugInModule;
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// add Help support
			m_oPlugInModule.AddHelpSupport(this);
		}
		
		/// <summary>
		/// The finalizer calls Dispose(false), so on that path only unmanaged state is released
		/// and managed components and help support are left alone.
		/// </summary>
		~TabPage_BasicCtrl()
		{
			Dispose(false);
		}
		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// remove Help support
			if(disposing && m_oPlugInModule != null)
			{
				// The parameterless constructor leaves m_oPlugInModule null, so disposing such a
				// control takes the trace branch instead.
				m_oPlugInModule.RemoveHelpSupport(this);
			}
			else if(disposing)
			{
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
			
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			
			base.Dispose( disposing );
			// Clearing the reference means a second Dispose call skips RemoveHelpSupport and
			// writes the trace line.
			m_oPlugInModule = null;
		}
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// TabPage_BasicCtrl
			// 
			this.Name = "TabPage_BasicCtrl";
			this.Size = new System.Drawing.Size(232, 128);

		}
		#endregion
		
		#region IPlugIn_TabPageCtrl Members
		public virtual void LoadPreferences(string strFamilyPath)
		{
		}
		
		public virtual void SavePreferences(string strFamilyPath)
		{
		}
		#endregion
		
		#region IPlugIn_ControlBase Members
		public PlugInModule_SBOX_M PlugInModule
		{
			get{ return this.m_oPlugInModule; }
		}
		
        public MultiSequenz ActiveMultiSequenz
        {
            get
			{
				// Returns null for a control built without a module, or after Dispose cleared it.
				if(m_oPlugInModule == null) return null;
                return m_oPlugInModule.ActiveMultiSequenz;
            }
        }
        
        public DeviceManager ActiveDeviceManager
        {
            get
			{
				// Each link is checked, so a missing module or sequence yields null rather than an
				// exception.
				if(m_oPlugInModule == null) return null;
				if(m_oPlugInModule.ActiveMultiSequenz == null) return null;
                return m_oPlugInModule.ActiveMultiSequenz.DeviceManager;
            }
        }
		
		/// <summary>
		/// When false, DisplayUpdateControls and DisplayUpdate_Raise both return at once, so
		/// neither children nor subscribers are refreshed.
		/// </summary>
		protected bool m_bEnableDisplayUpdate = true;
        public bool EnableDisplayUpdate
        {
            get
            {
                return m_bEnableDisplayUpdate;
            }
            set
            {
                m_bEnableDisplayUpdate = value;
            }
        }
        
		public virtual void DisplayUpdateControls()
		{
			if(m_bEnableDisplayUpdate == false) return;
			// Invoke blocks, so a worker-thread caller waits until the UI thread has finished the
			// refresh.
			if(this.InvokeRequired == true)
				this.Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
			else
				this.DisplayUpdateControls_Worker();
		}
		
		protected virtual void DisplayUpdateControls_Worker()
		{
			// update child components
			int iControlCount = this.Controls.Count;
			// Controls not implementing ITabPage_BasicCtrl are skipped; each one that does runs
			// its own refresh, checking its own flag.
			for (int iControlIndex = 0 ; iControlIndex < iControlCount ; iControlIndex++)
			{
				Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl component = this.Controls[iControlIndex] as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.ITabPage_BasicCtrl;
				if (component != null) component.DisplayUpdateControls();
			}
			// The event fires after every child has refreshed, so subscribers see updated child
			// state.
			DisplayUpdate_Raise();
		}
		
		public event System.EventHandler DisplayUpdate;
		public virtual void DisplayUpdate_Raise()
		{
			if(m_bEnableDisplayUpdate == false) return;
			// EventArgs are passed as null, so handlers must not dereference e.
			if(DisplayUpdate != null) DisplayUpdate(this, null);
		}
        
        /// <summary>
        /// The four network handlers ignore their arguments and refresh this control and its
        /// children.
        /// </summary>
        public virtual void OnNetworkStateChanged(object sender, DeviceManager_EventArgs e)
        {
			DisplayUpdateControls();
		}
		
		public virtual void OnDeviceAddedToNetwork(object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}
        
        public virtual void OnNetworkListChanged(object sender, DeviceManager_EventArgs e)
        {
			DisplayUpdateControls();
		}
		
		public virtual void OnDeviceRemovedFromNetwork(object sender, DeviceManager_EventArgs e)
		{
			DisplayUpdateControls();
		}
		
		public virtual void OnRecordControlDisplayUpdate(object sender, RecordControlStatusEventArgs e)
		{
		}
		
		public virtual void OnRecordControlArchivate(object sender, RecordControlStatusEventArgs e)
		{
		}
		#endregion
		
		/// <summary>
		/// The caller's sender is forwarded, not this control.
		/// </summary>
		protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
		}
		
		protected virtual void OnTabPageSelected(object sender, System.EventArgs e)
		{
			if (TabPageSelected != null) TabPageSelected(sender, e);
		}
		
		protected virtual void OnTabPageDeSelected(object sender, System.EventArgs e)
		{
			if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
		}
	}
}
