/*
 * Tab page bound to a SingleSequenz. It passes display refreshes on to its child controls and
 * turns the parent's selection changes into selected and deselected events. DisplayUpdateControls
 * moves to the UI thread, refreshes each child implementing ITabPage_BasicCtrl, then raises
 * DisplayUpdate; m_bEnableDisplayUpdate gates all of it. AddEventHandlers hooks the parent's
 * events by name through reflection. The parameterless Dispose unhooks them while the page still
 * has a parent, disposes those children and drops the sequence.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    #region // TabPage_DeviceSettings //
    public class TabPage_DeviceSettings : TabPage, ITabPage_DeviceSettings, ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl
    {
        /// <summary>
        /// Sequence shown by this page, read through the SingleSequenz property; non-null from
        /// construction until Dispose clears it.
        /// </summary>
        private SingleSequenz m_oSingleSequenz = null;

        /// <summary>
        /// Last selection state seen by OnSelectedIndexChanged; starting false means the first
        /// selection of this page raises TabPageSelected.
        /// </summary>
        protected bool m_bIsSelected = false;
        /// <summary>
        /// When false, DisplayUpdateControls and DisplayUpdate_Raise return without doing anything.
        /// </summary>
        protected bool m_bEnableDisplayUpdate = true;


        public TabPage_DeviceSettings(string strTabName, SingleSequenz oSingleSequenz)
        {
            // A null sequence is rejected before any field is set.
            if (oSingleSequenz == null) throw new ArgumentNullException("SingleSequenz oSingleSequenz", "TabPage_DeviceSettings(): Contructor was called with null reference");

            this.Name = strTabName;
            this.Text = strTabName;

            m_oSingleSequenz = oSingleSequenz;
        }
                
        ~TabPage_DeviceSettings()
        {
            // Calls the inherited Dispose(bool) with false, so the parameterless Dispose below,
            // with its unhooking and child disposal, does not run from the finalizer.
            Dispose(false);
        }

        /// <summary>
        /// Unhooks the parent's events first, while Parent can still be read, then disposes
        /// children, drops the sequence and calls the inherited Dispose.
        /// </summary>
        public void Dispose()
        {
            RemoveEventHandlers();

            // An exception from any child ends the loop silently; the sequence is still dropped
            // and base.Dispose still runs.
            try
            {
                // Counting down keeps indices still to be visited valid as children are removed.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    Control oControl = this.Controls[i];
                    // Only children implementing ITabPage_BasicCtrl are handled here; others are
                    // left to base.Dispose.
                    if (oControl is ITabPage_BasicCtrl)
                    {
                        oControl.Hide();
                        oControl.Dispose();
                        // Disposing normally detaches the child already, so the Contains check
                        // avoids a second removal.
                        if (this.Controls.Contains(oControl)) this.Controls.Remove(oControl);
                        oControl = null;
                    }
                }
            }
            catch { }
            
            // After this line the SingleSequenz property returns null.
            m_oSingleSequenz = null;

            base.Dispose();
        }

        /// <summary>
        /// Runs one display update pass, subject to m_bEnableDisplayUpdate.
        /// </summary>
        private void InitializeComponent()
        {
            DisplayUpdateControls();
        }
        
        public SingleSequenz SingleSequenz
        {
            get { return m_oSingleSequenz; }
        }

        public void AddEventHandlers()
        {
            // Removing first stops repeated calls from subscribing twice to the same parent.
            RemoveEventHandlers();

            if (Parent != null)
            {
                EventInfo eventInfo;

                // Events are found by name, so any parent type with an event of this name gets
                // hooked and missing names are skipped.
                eventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                {
                    // A TabPageSelected raised by the parent is re-raised as this page's
                    // TabPageSelected with the parent's sender.
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageSelected));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
                }
            }
        }

        public void RemoveEventHandlers()
        {
            // Nothing is unhooked once Parent is null, for example after the page has been taken
            // out of its tab control.
            if (Parent != null)
            {
                EventInfo eventInfo;

                eventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    // A newly built delegate removes the earlier one because delegates with the
                    // same target and method compare equal.
                    eventInfo.RemoveEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                {
                    eventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageSelected));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageDeSelected");
                if (eventInfo != null)
                {
                    eventInfo.RemoveEventHandler(Parent, new EventHandler(OnTabPageDeSelected));
                }
            }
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

            // A sender that is not a TabControl only gets the forwarded SelectedIndexChanged
            // above.
            TabControl oTabControl = sender as TabControl;
            if (oTabControl != null)
            {
                // With tabs A and B and this page as A, choosing B raises TabPageDeSelected once,
                // and choosing B again raises nothing.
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

        public void LoadPreferences(string strFamilyPath)
        {
            // Nothing to do at the moment

        }

        public void SavePreferences(string strFamilyPath)
        {
            // Nothing to do at the moment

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
            // Returning here skips both the child refresh and the DisplayUpdate event.
            if (m_bEnableDisplayUpdate == false) return;

            if (this.InvokeRequired)
            {
                // Invoke runs the worker synchronously on the UI thread, so a caller on another
                // thread waits for it to finish.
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
            // The count is taken once, so children added during the refresh are not visited in
            // this pass.
            for (int i = 0; i < iNumberOfControls; i++)
            {
                ITabPage_BasicCtrl oControl = this.Controls[i] as ITabPage_BasicCtrl;
                if (oControl != null) oControl.DisplayUpdateControls();
            }

            // DisplayUpdate is raised only after every child has refreshed.
            DisplayUpdate_Raise();
        }

        //Displayupdate event
        public event EventHandler DisplayUpdate;

        //This method react on the displayupdate and starts the event
        public void DisplayUpdate_Raise()
        {
            // Checked again because this public method can be called without
            // DisplayUpdateControls.
            if (m_bEnableDisplayUpdate == false) return;

            // Subscribers receive null as the event arguments.
            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }
    }
    #endregion
}
