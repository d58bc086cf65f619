/*
 * Tab page bound to a MultiSequenz. It passes display refreshes on to its child controls and turns
 * the parent's selection changes into selected and deselected events. DisplayUpdateControls moves
 * to the UI thread, asks each child implementing ITabPage_BasicCtrl to refresh, and then raises
 * DisplayUpdate; m_bEnableDisplayUpdate gates both steps. AddEventHandlers hooks the parent's
 * events by name through reflection, and RemoveEventHandlers and Dispose unhook them only while
 * the page still has a parent. ReUseTabPage points an existing page at a new sequence and tree
 * node instead of building another page.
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
    public class TabPage_ArchiveRecord : TabPage, ITabPage_ArchiveRecord, ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl
    {
        /// <summary>
        /// Sequence shown by this page; the constructor and ReUseTabPage only ever set it to a
        /// non-null value, and the MultiSequenz property reads it.
        /// </summary>
        public MultiSequenz m_oMultiSequenz = null;

        /// <summary>
        /// When false, DisplayUpdateControls and DisplayUpdate_Raise return at once, so neither the
        /// children nor the DisplayUpdate subscribers are refreshed.
        /// </summary>
        protected bool m_bEnableDisplayUpdate = true;

        /// <summary>
        /// Last selection state seen by OnSelectedIndexChanged; it starts false, so the first
        /// change that selects this page raises TabPageSelected.
        /// </summary>
        protected bool m_bIsSelected = false;

        public TabPage_ArchiveRecord(string strTabName, MultiSequenz oMultiSequenz)
        {
            // A null sequence is rejected here, so m_oMultiSequenz is non-null once the
            // constructor returns.
            if (oMultiSequenz == null) throw new ArgumentNullException("MultiSequenz oMultiSequenz", "TabPage_ArchiveRecord(): Contructor was called with null reference");

            this.Name = strTabName;
            this.Text = strTabName;

            m_oMultiSequenz = oMultiSequenz;
        }

        /// <summary>
        /// The finalizer only drops the sequence reference; it neither unhooks events nor disposes
        /// children.
        /// </summary>
        ~TabPage_ArchiveRecord()
        {
            m_oMultiSequenz = null;
        }
        
        /// <summary>
        /// Unhooks the parent's events first, while Parent can still be read, then disposes the
        /// child controls and finally calls the inherited Dispose.
        /// </summary>
        public void Dispose()
        {
            RemoveEventHandlers();

            // Any exception from a child ends the loop silently, and base.Dispose below still
            // runs.
            try
            {
                // Walks from the last index down so that removing a child does not shift indices
                // still to be visited; with three children, index 2 is handled before 1 and 0 are
                // read.
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    Control oControl = this.Controls[i];
                    // Only children implementing ITabPage_BasicCtrl are hidden, disposed and
                    // removed here; other controls are left to base.Dispose.
                    if (oControl is ITabPage_BasicCtrl)
                    {
                        oControl.Hide();
                        oControl.Dispose();
                        // Disposing a control normally detaches it from its parent already, so the
                        // Contains check avoids removing it a second time.
                        if (this.Controls.Contains(oControl)) this.Controls.Remove(oControl);
                        oControl = null;
                    }
                }
            }
            catch { }

            base.Dispose();
        }
        
        /// <summary>
        /// Points this page at a new sequence, name, caption and tree node; a null sequence returns
        /// false and leaves every field unchanged.
        /// </summary>
        public bool ReUseTabPage(string strTabName_New, TreeNode oTreeNode_New, MultiSequenz oMultiSequenz_New)
        {
            if (oMultiSequenz_New == null) return false;

            // Display updates are off while the fields change and are switched on afterwards, even
            // if they were off before the call.
            m_bEnableDisplayUpdate = false;

            m_oMultiSequenz = oMultiSequenz_New;

            this.Name = strTabName_New;
            this.Text = strTabName_New;
            // Tag stores the tree node as given, null included; only the sequence is checked.
            this.Tag = oTreeNode_New;

            m_bEnableDisplayUpdate = true;

            return true;
        }

        public MultiSequenz MultiSequenz
        {
            get { return m_oMultiSequenz; }
        }
                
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
                // Invoke runs the worker synchronously on the thread that owns the page's handle,
                // so a caller on another thread waits until the refresh has finished.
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
            // The count is read once before the loop, so children added during a refresh are not
            // visited in this pass.
            for (int i = 0; i < iNumberOfControls; i++)
            {
                ITabPage_BasicCtrl oControl = this.Controls[i] as ITabPage_BasicCtrl;
                if (oControl != null) oControl.DisplayUpdateControls();
            }

            // The page's own DisplayUpdate is raised only after every child has refreshed.
            DisplayUpdate_Raise();
        }


        //Displayupdate event
        public event EventHandler DisplayUpdate;

        //This method react on the displayupdate and starts the event
        public void DisplayUpdate_Raise()
        {
            // The flag is checked again because this method is public and can be called directly,
            // not only through DisplayUpdateControls.
            if (m_bEnableDisplayUpdate == false) return;

            // Subscribers receive null as the event arguments.
            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }

        public void AddEventHandlers()
        {
            // Removing first stops repeated calls from subscribing twice to the same parent.
            RemoveEventHandlers();

            if (Parent != null)
            {
                EventInfo eventInfo;

                // Events are looked up by name, so any parent type that exposes an event with this
                // name gets hooked; names the parent lacks are skipped.
                eventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    eventInfo.AddEventHandler(Parent, new EventHandler(OnSelectedIndexChanged));
                }

                eventInfo = Parent.GetType().GetEvent("TabPageSelected");
                if (eventInfo != null)
                {
                    // When the parent raises TabPageSelected, this page raises its own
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
            // Once Parent is null, for example after the page has been taken out of its tab
            // control, nothing is unhooked.
            if (Parent != null)
            {
                EventInfo eventInfo;

                eventInfo = Parent.GetType().GetEvent("SelectedIndexChanged");
                if (eventInfo != null)
                {
                    // A newly built delegate can remove the earlier one, because delegates with
                    // the same target and method compare equal.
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

            // SelectedIndexChanged has already been forwarded for any sender; a sender that is not
            // a TabControl stops here.
            TabControl oTabControl = sender as TabControl;
            if (oTabControl != null)
            {
                // Only changes of state raise events: with tabs A, B and C and this page as A,
                // moving from B to C raises nothing, and returning to A raises TabPageSelected
                // once.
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
