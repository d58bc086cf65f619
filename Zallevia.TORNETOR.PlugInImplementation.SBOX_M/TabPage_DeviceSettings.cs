/*
 * A WinForms tab page that keeps a SingleSequenz reference, tracks whether it is its parent's
 * selected tab, and fans display refreshes out to its child controls that implement
 * ITabPage_BasicCtrl. Once the page sits in a parent, AddEventHandlers hooks the parent's
 * SelectedIndexChanged, TabPageSelected and TabPageDeSelected events by name through reflection.
 * Selection changes become this page's own TabPageSelected or TabPageDeSelected events, raised
 * once per transition. DisplayUpdateControls runs on the UI thread, refreshes each child and then
 * raises DisplayUpdate; EnableDisplayUpdate can suppress the refresh.
 */
using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.Interfaces;
using System.Reflection;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    public class TabPage_DeviceSettings : System.Windows.Forms.TabPage, ITabPage_DeviceSettings, ITabPage_BasicCtrl_V0101, IDisposable
    {

        private SingleSequenz m_oSingleSequenz = null;

        /// <summary>
        /// Remembered selection state, so each change fires only one event; it starts false, so the
        /// first time the parent selects this tab TabPageSelected fires.
        /// </summary>
        protected bool m_bIsSelected = false;
        protected bool m_bEnableDisplayUpdate = true;

        public TabPage_DeviceSettings(string strTabName, SingleSequenz oSingleSequenz)
            : base()
        {
            // A null sequence is rejected here, so SingleSequenz is non-null until Dispose clears
            // it.
            if (oSingleSequenz == null) throw new System.ArgumentNullException("SingleSequenz oSingleSequenz", "TabPage_DeviceSettings(): Contructor was called with null reference");

            this.Name = strTabName;
            this.Text = strTabName;

            m_oSingleSequenz = oSingleSequenz;
        }

        ~TabPage_DeviceSettings()
        {
            // Calls the inherited Dispose(bool), not the hiding Dispose() below, so handler
            // removal and child teardown do not run from the finalizer.
            Dispose(false);
        }

        /// <summary>
        /// Hides Control.Dispose; because the class lists IDisposable again, calls through
        /// IDisposable reach this method, but calls through a Control or Component reference reach
        /// the base one.
        /// </summary>
        new public void Dispose()
        {
            // Unhooked first, while Parent is still reachable through this.Parent.
            RemoveEventHandlers();

            // Any exception from child teardown is swallowed, so the reference clearing and
            // base.Dispose below still run.
            try
            {
                // Walks backwards because removing a child shrinks Controls and shifts later
                // indices.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    Control ctrl = this.Controls[i];
                    // Only ITabPage_BasicCtrl children are torn down here; any other children are
                    // left to base.Dispose.
                    if (ctrl is ITabPage_BasicCtrl)
                    {
                        ctrl.Hide();
                        ctrl.Dispose();
                        if (this.Controls.Contains(ctrl))
                            this.Controls.Remove(ctrl);
                        ctrl = null;
                    }
                }
            }
            catch { }

            m_oSingleSequenz = null;
            base.Dispose();
        }

        private void InitializeComponent()
        {
            this.DisplayUpdateControls();
        }

        public SingleSequenz SingleSequenz { get { return m_oSingleSequenz; } }

        public void AddEventHandlers()
        {
            // Removing first keeps repeated calls from subscribing twice, since delegate removal
            // matches on target and method.
            RemoveEventHandlers();

            if (this.Parent != null)
            {
                // Each event is looked up by name on the parent's runtime type; a parent without
                // that event is skipped.
                EventInfo ei = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (ei != null)
                    ei.AddEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));
                ei = this.Parent.GetType().GetEvent("TabPageSelected");
                if (ei != null)
                    ei.AddEventHandler(this.Parent, new EventHandler(OnTabPageSelected));

                ei = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (ei != null)
                    ei.AddEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
            }
        }

        public void RemoveEventHandlers()
        {
            if (this.Parent != null)
            {
                EventInfo ei = this.Parent.GetType().GetEvent("SelectedIndexChanged");
                if (ei != null)
                    ei.RemoveEventHandler(this.Parent, new EventHandler(OnSelectedIndexChanged));
                ei = this.Parent.GetType().GetEvent("TabPageSelected");
                if (ei != null)
                    ei.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageSelected));

                ei = this.Parent.GetType().GetEvent("TabPageDeSelected");
                if (ei != null)
                    ei.RemoveEventHandler(this.Parent, new EventHandler(OnTabPageDeSelected));
            }
        }


        #region Event  SelectedIndexChanged

        public event System.EventHandler SelectedIndexChanged;

        /// <summary>
        /// Subscribers are notified first, then the parent's new selection is compared with
        /// m_bIsSelected.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            //function fires on parents index changed to check own state 

            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);

            // Only a TabControl sender is checked for selection; any other sender is only
            // forwarded.
            TabControl tb = sender as TabControl;
            if (tb != null)
            {
                // Example: this page is selected and m_bIsSelected is false, so it becomes true
                // and TabPageSelected fires; a repeated index change with this tab still selected
                // fires nothing.
                if (tb.SelectedTab == this)
                {
                    if (m_bIsSelected == false)
                    {
                        m_bIsSelected = true;
                        OnTabPageSelected(sender, e);
                    }
                }
                else
                {
                    if (m_bIsSelected == true)
                    {
                        m_bIsSelected = false;
                        OnTabPageDeSelected(sender, e);
                    }
                }
            }
        }

        #endregion



        public event System.EventHandler TabPageSelected;

        protected virtual void OnTabPageSelected(object sender, System.EventArgs e)
        {
            if (TabPageSelected != null)
                TabPageSelected(sender, e);
        }

        public event System.EventHandler TabPageDeSelected;

        protected virtual void OnTabPageDeSelected(object sender, System.EventArgs e)
        {
            if (TabPageDeSelected != null)
                TabPageDeSelected(sender, e);
        }

        #region ITabPage_BasicCtrl Members
        
        /// <summary>
        /// Both preference methods are empty; the interface is satisfied without loading or saving
        /// anything.
        /// </summary>
        public void LoadPreferences(string strFamilyPath)
        {

        }

        public void SavePreferences(string strFamilyPath)
        {

        }

        #endregion

        #region ITabPage_BasicCtrl_V0101 Member

        public bool EnableDisplayUpdate
        {
            set 
            { 
                m_bEnableDisplayUpdate = value; 
            }
            get { return m_bEnableDisplayUpdate; }
        }

        public virtual void DisplayUpdateControls()
        {
            // Checked before marshalling, so a disabled update costs no cross-thread call.
            if (m_bEnableDisplayUpdate == false) return;

            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the worker.
                this.Invoke(new MethodInvoker(this.DisplayUpdateControls_Worker));
            }
            else
            {
                DisplayUpdateControls_Worker();
            }
        }

        protected void DisplayUpdateControls_Worker()
        {
            // The count is read once; the loop assumes children are not added or removed while it
            // runs.
            int nControls = this.Controls.Count;
            for (int nIdx = 0; nIdx < nControls; nIdx++)
            {
                ITabPage_BasicCtrl oControl = this.Controls[nIdx] as ITabPage_BasicCtrl;
                if (oControl != null)
                    oControl.DisplayUpdateControls();
            }

            // DisplayUpdate is raised only after every child has refreshed.
            DisplayUpdate_Raise();
        }

        #endregion

        #region ITabPage_BasicCtrl_V0100 Members

        public event System.EventHandler DisplayUpdate;

        public void DisplayUpdate_Raise()
        {
            // Checked again because this method is public and can be called directly; the event
            // passes null as its EventArgs.
            if (m_bEnableDisplayUpdate == false) return;
            if (this.DisplayUpdate != null)
                this.DisplayUpdate(this, null);

        }

        #endregion




    }
}
