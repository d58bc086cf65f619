/*
 * Base tab page that passes display refreshes on to its child controls and turns the parent's
 * selection changes into selected and deselected events. DisplayUpdateControls moves to the UI
 * thread, refreshes each child implementing ITabPage_BasicCtrl and then raises DisplayUpdate;
 * m_bEnableDisplayUpdate gates all of it. AddEventHandlers hooks the parent's events by name
 * through reflection and records that parent. The disposing path then calls RemoveEventHandlers,
 * which can still unhook them after the page has left its tab control.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    public class TabPage_Basic : TabPage, ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl
    {
        /// <summary>
        /// When false, both the child refresh and the DisplayUpdate event are skipped.
        /// </summary>
        protected bool m_bEnableDisplayUpdate = true;
        /// <summary>
        /// Last selection state seen by OnSelectedIndexChanged, so that only transitions raise
        /// TabPageSelected or TabPageDeSelected.
        /// </summary>
        protected bool m_bIsSelected = false;
        /// <summary>
        /// Control whose events AddEventHandlers hooked; null while nothing is hooked.
        /// </summary>
        private Control m_oEventParent = null;

        public TabPage_Basic(string strTabName)
        {
            this.Text = strTabName;
            this.Name = strTabName;
        }	
        
        ~TabPage_Basic()
        {
            // The finalizer takes the non-disposing path, so RemoveEventHandlers does not run
            // from the finalizer.
            Dispose(false);
        }


        /// <summary>
        /// Overrides the framework's Dispose(bool), so both the public Dispose() and the finalizer
        /// arrive here.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Unhooks from the parent on the disposing path only, before the
            // base class frees the control.
            if (disposing) RemoveEventHandlers();

            base.Dispose(disposing);
        }


        public void LoadPreferences(string strFamilyPath)
        {
        }

        public void SavePreferences(string strFamilyPath)
        {
        }


        
        //This method will enable the "DisplayUpdate" event
        public bool EnableDisplayUpdate
        {
            get { return m_bEnableDisplayUpdate; }
            set { m_bEnableDisplayUpdate = value; }
        }
        
        //This method updates the controls and starts the "DisplayUpdate" event
        public virtual void DisplayUpdateControls()
        {
            // A disabled page refreshes neither its children nor DisplayUpdate subscribers.
            if (m_bEnableDisplayUpdate == false) return;

            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so a caller on a worker thread blocks until the UI thread
                // has finished the refresh.
                this.Invoke(new MethodInvoker(DisplayUpdateControls_Worker));
            }
            else
            {
                DisplayUpdateControls_Worker();
            }
        }

        protected void DisplayUpdateControls_Worker()
        {
            // Call to all controls inside the form
            int iNumberOfControls = this.Controls.Count;
            // The count is read once, so controls added during the loop wait for the next pass.
            for (int i = 0; i < iNumberOfControls; i++)
            {
                ITabPage_BasicCtrl oControl = this.Controls[i] as ITabPage_BasicCtrl;
                if (oControl != null) oControl.DisplayUpdateControls();
            }

            // DisplayUpdate fires only after all children have refreshed.
            DisplayUpdate_Raise();
        }


        //Displayupdate event
        public event EventHandler DisplayUpdate;

        //This method react on the displayupdate and starts the event
        public void DisplayUpdate_Raise()
        {
            // Checked again because this public method can be called on its own.
            if (m_bEnableDisplayUpdate == false) return;

            // Subscribers receive null as the event arguments.
            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }


        public void AddEventHandlers()
        {
            // Removing first avoids double subscription and also clears m_oEventParent before a
            // new parent is recorded.
            RemoveEventHandlers();

            if (Parent != null)
            {
                EventInfo eventInfo;

                // Lookup is by event name, so a parent type without one of these events is simply
                // skipped for that name.
                eventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
                }
                // Recorded after hooking, so RemoveEventHandlers unhooks from this control even if
                // Parent changes later.
                m_oEventParent = Parent;
            }
        }

        public void RemoveEventHandlers()
        {
            // The control the handlers were added to is used, since Parent is already null once the
            // page has been removed from its tab control.
            Control oParent = (m_oEventParent != null) ? m_oEventParent : Parent;
            // With no recorded parent and no current parent there is nothing to unhook.
            if (oParent != null)
            {
                EventInfo eventInfo;

                eventInfo = oParent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    // A fresh delegate matches the stored one because delegate equality compares
                    // target and method.
                    eventInfo.RemoveEventHandler(oParent, new EventHandler(OnSelectedIndexChanged));
                }

                eventInfo = oParent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                {
                    eventInfo.RemoveEventHandler(oParent, new EventHandler(OnTabPageSelected));
                }

                eventInfo = oParent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                {
                    eventInfo.RemoveEventHandler(oParent, new EventHandler(OnTabPageDeSelected));
                }
            }
            // Cleared in every case, so a later AddEventHandlers starts from the current Parent.
            m_oEventParent = null;
        }

        //SelectedIndexChanged
        #region // SelectedIndexChanged //
        //SelectedIndexChanged event
        public event EventHandler SelectedIndexChanged;

        //TabPageSelected event
        public event EventHandler TabPageSelected;

        //TabPageDeSelected event
        public event EventHandler TabPageDeSelected;

        //React on the SelectedIndexChanged event and start the TabPageSelected or TabPageDeSelected evevt
        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            //Start the Event
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);

            // SelectedIndexChanged was forwarded above for any sender; only a TabControl sender
            // drives the selection check.
            TabControl oTabControl = sender as TabControl;
            if (oTabControl != null)
            {
                // Selecting this page again while m_bIsSelected is already true raises nothing; a
                // change of selection to another tab raises TabPageDeSelected only once.
                if (oTabControl.SelectedTab == this)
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

        //Start the Event TabPageSelected
        protected virtual void OnTabPageSelected(object sender, EventArgs e)
        {
            if (TabPageSelected != null) TabPageSelected(sender, e);
        }

        //Start the Event TabPageDeSelected
        protected virtual void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
        }

        #endregion
    }
}
