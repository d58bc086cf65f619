/*
 * A WinForms user control that shows one device's settings: a header row with the device's display
 * name and online status image, and a split between a property panel on the left and a live panel
 * on the right, both supplied by the device. The owner places it with ShowSettingsCtrl_Selected,
 * which re-parents it, lazily obtains both panels from the device and triggers a refresh. On Load,
 * and again in ShowSettingsCtrl_Selected, it hooks the tab events of the hosting control and
 * re-raises them through its own events of the same names. Refreshes go through
 * DisplayUpdateControls, which updates the child panels, then the header, then raises
 * DisplayUpdate, all gated by EnableDisplayUpdate. Dispose undoes the help registration, event
 * hooks, child panels and parent membership.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using System.Threading;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    /// <summary>
    /// Implements both tab-page interfaces itself, so it is both a subscriber to its host's tab
    /// events and a source of the same events for whoever subscribes to it.
    /// </summary>
    public class SettingsCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl_V0101, ITabPage_BasicCtrl
    {
        #region Defines und Variablen
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel m_oPnlSettingsData;
        private System.Windows.Forms.Splitter m_oSplitter;
        private System.Windows.Forms.Panel m_oPnlVideoData;
        private System.Windows.Forms.Panel m_oPnlTop;
        private System.Windows.Forms.PictureBox m_oPBoxStatus;
        private System.Windows.Forms.Label m_oLblDeviceName;
        private System.Windows.Forms.ImageList m_oImgLstStatus;
        private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;


        /// <summary>
        /// Owned by this control once obtained from the device: RemoveDeviceSettingsCtrl disposes
        /// it and clears the field.
        /// </summary>
        private System.Windows.Forms.Control m_oDevicePropertyCtrl;
        /// <summary>
        /// Same ownership as the property panel; it is placed in the right-hand panel instead of
        /// the left one.
        /// </summary>
        private System.Windows.Forms.Control m_oDeviceLiveCtrl;

        private IDevice m_itfDevice = null;
        private SingleSequenz m_oSingleSequenz;

        /// <summary>
        /// Set on the first explicit Dispose so a second Dispose call skips the unhooking and
        /// removal work.
        /// </summary>
        private bool m_bIsDisposed = false;

        /// <summary>
        /// Backing fields for the custom event accessors below; each holds a combined multicast
        /// delegate or null when nobody is subscribed.
        /// </summary>
        private System.EventHandler m_dvOnSelectedIndexChanged;
        private System.EventHandler m_dvOnTabPageSelected;
        private System.EventHandler m_dvOnTabPageDeSelected;
        private System.EventHandler m_dvOnDisplayUpdate;

        /// <summary>
        /// When false, DisplayUpdateControls and DisplayUpdate_Raise return without doing anything.
        /// </summary>
        protected bool m_bEnableDisplayUpdate = true;
        #endregion

        #region Konstruktor

        public SettingsCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)
        {
            // Both arguments are dereferenced later without further checks, so null is rejected
            // here rather than failing on first refresh.
            if (oSingleSequenz == null) throw new ArgumentNullException("SingleSequenz oSingleSequenz", "SettingsCtrl(): Contructor was called with null reference");
            if (itfDevice == null) throw new ArgumentNullException("IDevice itfDevice", "SettingsCtrl(): Contructor was called with null reference");

            m_oSingleSequenz = oSingleSequenz;
            m_itfDevice = itfDevice;

            InitializeComponent();
            // Registered after InitializeComponent so the help host receives a fully built
            // control; Dispose undoes this registration.
            m_oSingleSequenz.AddHelpSupport(this);
        }

        // Destruktor
        ~SettingsCtrl()
        {
            // Passing false makes Dispose skip all of its own cleanup and only run the base
            // implementation, because referenced objects may already be finalized.
            Dispose(false);
        }


        // Aufräumen
        protected override void Dispose(bool disposing)
        {
            // Guarded so the cleanup runs once, and only from an explicit Dispose() call, never
            // on the finalizer thread.
            if (disposing && m_bIsDisposed == false)
            {
                m_bIsDisposed = true;

                // Help support can only be removed through the V0102 host interface; if the
                // sequence does not implement it, the registration stays and only a trace line is
                // written.
                Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102 oHost_V0102 = m_oSingleSequenz as Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102;
                if (oHost_V0102 != null)
                {
                    oHost_V0102.RemoveHelpSupport(this);
                }
                else
                {
                    Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
                }

                // Child panels are disposed before the parent search below, so they are gone
                // before the tab events are unhooked.
                RemoveDeviceSettingsCtrl();
                m_oDevicePropertyCtrl = null;
                m_oDeviceLiveCtrl = null;

                // Walks up the parent chain to the nearest ancestor implementing
                // ITabPage_BasicCtrl; this is the same search SettingsCtrl_Load uses, so the same
                // host is unhooked that was hooked there.
                Control oBase = this.Parent;
                bool bFound = false;

                while (oBase != null && !bFound)
                {
                    if (oBase is ITabPage_BasicCtrl)
                    {
                        bFound = true;
                    }
                    else
                    {
                        oBase = oBase.Parent;
                    }
                }

                if (bFound == true)
                {
                    ITabPage_BasicCtrl oITabPage_BasicCtrl = (ITabPage_BasicCtrl)oBase;

                    // Removing works with a new delegate because delegates for the same method and
                    // target compare equal.
                    oITabPage_BasicCtrl.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
                    oITabPage_BasicCtrl.TabPageSelected -= new System.EventHandler(this.OnTabPageSelected);
                    oITabPage_BasicCtrl.TabPageDeSelected -= new System.EventHandler(this.OnTabPageDeSelected);
                }

                // Detaching from the parent here keeps the disposed control out of the host's
                // control collection.
                if (this.Parent != null)
                {
                    if (this.Parent.Controls.Contains(this) == true)
                    {
                        this.Parent.Controls.Remove(this);
                    }
                }

                // Dropping these references ends the link to the device and sequence; any later
                // UpdateData_Worker call is stopped by the IsDisposed check first.
                m_itfDevice = null;
                m_oSingleSequenz = null;
            }

            // The designer container (which holds the image list) is disposed on every explicit
            // Dispose, even if the cleanup above already ran once.
            if (disposing)
            {
                if((components != null))
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt dieser Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsCtrl));
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxStatus = new System.Windows.Forms.PictureBox();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlSettingsData = new System.Windows.Forms.Panel();
            this.m_oSplitter = new System.Windows.Forms.Splitter();
            this.m_oPnlVideoData = new System.Windows.Forms.Panel();
            this.m_oImgLstStatus = new System.Windows.Forms.ImageList(this.components);
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPnlTop
            // 
            this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxStatus);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
            this.m_oPnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlTop.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlTop.Name = "m_oPnlTop";
            this.m_oPnlTop.Size = new System.Drawing.Size(856, 24);
            this.m_oPnlTop.TabIndex = 1;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(782, 20);
            this.m_oLblDeviceName.TabIndex = 0;
            this.m_oLblDeviceName.Text = "Name";
            this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPBoxStatus
            // 
            this.m_oPBoxStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPBoxStatus.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_oPBoxStatus.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxStatus.Image")));
            this.m_oPBoxStatus.Location = new System.Drawing.Point(802, 0);
            this.m_oPBoxStatus.Name = "m_oPBoxStatus";
            this.m_oPBoxStatus.Size = new System.Drawing.Size(50, 20);
            this.m_oPBoxStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_oPBoxStatus.TabIndex = 1;
            this.m_oPBoxStatus.TabStop = false;
            // 
            // m_oPBoxDeviceCtrl
            //             
            this.m_oPBoxDeviceCtrl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPBoxDeviceCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oPBoxDeviceCtrl.Image = ((System.Drawing.Image)(resources.GetObject("m_oPBoxDeviceCtrl.Image")));
            this.m_oPBoxDeviceCtrl.Location = new System.Drawing.Point(0, 0);
            this.m_oPBoxDeviceCtrl.Name = "m_oPBoxDeviceCtrl";
            this.m_oPBoxDeviceCtrl.Size = new System.Drawing.Size(20, 20);
            this.m_oPBoxDeviceCtrl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_oPBoxDeviceCtrl.TabIndex = 3;
            this.m_oPBoxDeviceCtrl.TabStop = false;            
            // 
            // m_oPnlSettingsData
            // 
            this.m_oPnlSettingsData.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oPnlSettingsData.Location = new System.Drawing.Point(0, 24);
            this.m_oPnlSettingsData.Name = "m_oPnlSettingsData";
            this.m_oPnlSettingsData.Size = new System.Drawing.Size(456, 424);
            this.m_oPnlSettingsData.TabIndex = 2;
            // 
            // m_oSplitter
            // 
            this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oSplitter.Location = new System.Drawing.Point(456, 24);
            this.m_oSplitter.Name = "m_oSplitter";
            this.m_oSplitter.Size = new System.Drawing.Size(8, 424);
            this.m_oSplitter.TabIndex = 0;
            this.m_oSplitter.TabStop = false;
            this.m_oSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_oSplitter_SplitterMoved);
            // 
            // m_oPnlVideoData
            // 
            this.m_oPnlVideoData.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlVideoData.Location = new System.Drawing.Point(464, 24);
            this.m_oPnlVideoData.Name = "m_oPnlVideoData";
            this.m_oPnlVideoData.Size = new System.Drawing.Size(392, 424);
            this.m_oPnlVideoData.TabIndex = 3;
            // 
            // m_oImgLstStatus
            // 
            this.m_oImgLstStatus.ImageSize = new System.Drawing.Size(48, 16);
            this.m_oImgLstStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstStatus.ImageStream")));
            this.m_oImgLstStatus.TransparentColor = System.Drawing.Color.White;
            // 
            // SettingsCtrl
            //             
            this.Controls.Add(this.m_oPnlVideoData);
            this.Controls.Add(this.m_oSplitter);
            this.Controls.Add(this.m_oPnlSettingsData);
            this.Controls.Add(this.m_oPnlTop);
            this.Name = "SettingsCtrl";
            this.Size = new System.Drawing.Size(856, 448);
            this.Load += new EventHandler(SettingsCtrl_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion 

        #region Events
        /// <summary>
        /// Runs when the control is first shown and hooks the nearest ancestor implementing
        /// ITabPage_BasicCtrl, which may be several levels above the direct parent.
        /// </summary>
        void SettingsCtrl_Load(object sender, EventArgs e)
        {
            Control oBase = this.Parent;
            bool bFound = false;

            while (oBase != null && !bFound)
            {
                if (oBase is ITabPage_BasicCtrl)
                {
                    bFound = true;
                }
                else
                {
                    oBase = oBase.Parent;
                }
            }

            if (bFound == true)
            {
                ITabPage_BasicCtrl oITabPage_BasicCtrl = (ITabPage_BasicCtrl)oBase;

                // Each event is removed before it is added, so repeated calls leave exactly one
                // subscription instead of stacking duplicates that would fire the handler several
                // times.
                oITabPage_BasicCtrl.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
                oITabPage_BasicCtrl.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
                oITabPage_BasicCtrl.TabPageSelected -= new System.EventHandler(this.OnTabPageSelected);
                oITabPage_BasicCtrl.TabPageSelected += new System.EventHandler(this.OnTabPageSelected);
                oITabPage_BasicCtrl.TabPageDeSelected -= new System.EventHandler(this.OnTabPageDeSelected);
                oITabPage_BasicCtrl.TabPageDeSelected += new System.EventHandler(this.OnTabPageDeSelected);
            }
        }

        //
        // Entfernt die einzelnen PreferencesRegister Controls
        //
        #region RemoveDeviceSettingsCtrl
        public void RemoveDeviceSettingsCtrl()
        {
            // Disposes first and then removes from the panel only if it is still there, so the
            // removal cannot fail on a control already detached by Dispose.
            if (m_oDevicePropertyCtrl != null)
            {
                m_oDevicePropertyCtrl.Dispose();

                if (m_oPnlSettingsData.Controls.Contains(m_oDevicePropertyCtrl) == true)
                {
                    m_oPnlSettingsData.Controls.Remove(m_oDevicePropertyCtrl);
                }

                // Clearing the field lets the next ShowSettingsCtrl_Selected call request a fresh
                // control from the device.
                m_oDevicePropertyCtrl = null;
            }

            if (m_oDeviceLiveCtrl != null)
            {
                m_oDeviceLiveCtrl.Dispose();

                if (m_oPnlVideoData.Controls.Contains(m_oDeviceLiveCtrl) == true)
                {
                    m_oPnlVideoData.Controls.Remove(m_oDeviceLiveCtrl);
                }

                m_oDeviceLiveCtrl = null;
            }
        }
        #endregion

        #region void OnLanguageChanged(...)
        /// <summary>
        /// Virtual so derived controls can extend the reaction to a language change; the base
        /// version only calls Translate.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, System.EventArgs e)
        {
            Translate();
        }

        protected void Translate()
        {
            IDevicePlugInModule_SBOX_M oPlugInModule = m_oSingleSequenz.PlugInModule;
        }
        #endregion
        #endregion

        #region ITabPage_BasicCtrl Member
        /// <summary>
        /// Custom accessors update the backing field lock-free: read the current delegate, build
        /// the combined one, and publish it only if the field still holds what was read.
        /// </summary>
        public event System.EventHandler SelectedIndexChanged
        {
            add
            {
                System.EventHandler oNewEvent = this.m_dvOnSelectedIndexChanged;
                System.EventHandler oTmpEvent;

                // If another thread changed the field in the meantime, CompareExchange returns
                // that newer value, which differs from oTmpEvent, so the loop retries with it;
                // e.g. two concurrent adds both end up in the list.
                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oCombEvent = (EventHandler)System.Delegate.Combine(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnSelectedIndexChanged, oCombEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }

            // Same retry loop as add, using Delegate.Remove; removing a handler that is not
            // subscribed leaves the list unchanged and the loop ends after one pass.
            remove
            {
                System.EventHandler oNewEvent = this.m_dvOnSelectedIndexChanged;
                System.EventHandler oTmpEvent;
                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oRemEvent = (EventHandler)System.Delegate.Remove(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnSelectedIndexChanged, oRemEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }
        }

        /// <summary>
        /// Identical lock-free add/remove pattern over its own backing field.
        /// </summary>
        public event System.EventHandler TabPageSelected
        {
            add
            {
                System.EventHandler oNewEvent = this.m_dvOnTabPageSelected;
                System.EventHandler oTmpEvent;

                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oCombEvent = (EventHandler)System.Delegate.Combine(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnTabPageSelected, oCombEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }

            remove
            {
                System.EventHandler oNewEvent = this.m_dvOnTabPageSelected;
                System.EventHandler oTmpEvent;
                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oRemEvent = (EventHandler)System.Delegate.Remove(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnTabPageSelected, oRemEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }
        }

        /// <summary>
        /// Identical lock-free add/remove pattern over its own backing field.
        /// </summary>
        public event System.EventHandler TabPageDeSelected
        {
            add
            {
                System.EventHandler oNewEvent = this.m_dvOnTabPageDeSelected;
                System.EventHandler oTmpEvent;

                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oCombEvent = (EventHandler)System.Delegate.Combine(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnTabPageDeSelected, oCombEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }

            remove
            {
                System.EventHandler oNewEvent = this.m_dvOnTabPageDeSelected;
                System.EventHandler oTmpEvent;
                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oRemEvent = (EventHandler)System.Delegate.Remove(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnTabPageDeSelected, oRemEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }
        }

        /// <summary>
        /// Forwards the host's event to this control's subscribers with the host's sender and
        /// arguments unchanged.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_dvOnSelectedIndexChanged != null)
            {
                m_dvOnSelectedIndexChanged(sender, e);
            }
        }

        private void OnTabPageSelected(object sender, EventArgs e)
        {
            // Selecting the tab refreshes the header (status image and name) before this control's
            // own subscribers are notified.
            UpdateData(false);

            if (m_dvOnTabPageSelected != null)
            {
                m_dvOnTabPageSelected(sender, e);
            }
        }

        /// <summary>
        /// Plain forwarding; deselection does no refresh of its own.
        /// </summary>
        private void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (m_dvOnTabPageDeSelected != null)
            {
                m_dvOnTabPageDeSelected(sender, e);
            }
        }

        /// <summary>
        /// Empty base implementation of the interface member; derived controls override it to add
        /// behavior.
        /// </summary>
        public virtual void LoadPreferences(string strFamilyPath)
        {
        }

        public virtual void SavePreferences(string strFamilyPath)
        {
        }

        #endregion

        #region ITabPage_BasicCtrl_V0101 Member

        /// <summary>
        /// Switching this off suppresses both the recursive refresh and the DisplayUpdate event
        /// until it is switched on again.
        /// </summary>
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

        /// <summary>
        /// Order matters: children refresh first, then the header, then DisplayUpdate fires, so
        /// subscribers see the state after all updates.
        /// </summary>
        public virtual void DisplayUpdateControls()
        {
            if (m_bEnableDisplayUpdate == false)
            {
                return;
            }

            // keine DisplayUpdate-Anweisung in einer disposeden Instanz ausführen
            if (this.IsDisposed == true) return;

            // Only children that implement ITabPage_BasicCtrl take part in the refresh; other
            // device controls are left as they are.
            if (m_oDeviceLiveCtrl != null && m_oDeviceLiveCtrl is ITabPage_BasicCtrl)
            {
                ((ITabPage_BasicCtrl)m_oDeviceLiveCtrl).DisplayUpdateControls();
            }

            if (m_oDevicePropertyCtrl != null && m_oDevicePropertyCtrl is ITabPage_BasicCtrl)
            {
                ((ITabPage_BasicCtrl)m_oDevicePropertyCtrl).DisplayUpdateControls();
            }

            // Update eigenen Controls
            UpdateData(false);

            // Events auslösen
            DisplayUpdate_Raise();
        }

        /// <summary>
        /// Same lock-free add/remove pattern as the tab events, over the DisplayUpdate backing
        /// field.
        /// </summary>
        public event System.EventHandler DisplayUpdate
        {
            add
            {
                System.EventHandler oNewEvent = this.m_dvOnDisplayUpdate;
                System.EventHandler oTmpEvent;

                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oCombEvent = (EventHandler)System.Delegate.Combine(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnDisplayUpdate, oCombEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }
            remove
            {
                System.EventHandler oNewEvent = this.m_dvOnDisplayUpdate;
                System.EventHandler oTmpEvent;
                do
                {
                    oTmpEvent = oNewEvent;
                    System.EventHandler oRemEvent = (EventHandler)System.Delegate.Remove(oTmpEvent, value);

                    oNewEvent = System.Threading.Interlocked.CompareExchange(ref this.m_dvOnDisplayUpdate, oRemEvent, oTmpEvent);
                }
                while (oNewEvent != oTmpEvent);
            }
        }


        /// <summary>
        /// Public so callers can raise the event without a full refresh; it still honours
        /// EnableDisplayUpdate.
        /// </summary>
        public void DisplayUpdate_Raise()
        {
            if (m_bEnableDisplayUpdate == false)
            {
                return;
            }

            if (m_dvOnDisplayUpdate != null)
            {
                 // Handlers receive this control as sender and a null EventArgs, so they must not
                 // dereference the second argument.
                 m_dvOnDisplayUpdate(this, null);
            }
        }



        /// <summary>
        /// Can be called from any thread: off the UI thread it marshals to the control's thread and
        /// blocks until the worker has finished.
        /// </summary>
        public virtual void UpdateData(bool saveandvalidate)
        {
            if (this.InvokeRequired)
            {
                UpdateDataInvoker dvInvoker = new UpdateDataInvoker(UpdateData_Worker);
                // The argument is boxed into an object array because Invoke passes parameters that
                // way to the delegate.
                this.Invoke(dvInvoker, new object[] { saveandvalidate });
            }
            else
            {
                UpdateData_Worker(saveandvalidate);
            }
        }
        #endregion

       
        #region Öffentliche Methoden

        //
        // UpdateData_Worker()
        //
        #region UpdateData_Worker()
        protected delegate void UpdateDataInvoker(bool saveandvalidate);
        /// <summary>
        /// The whole refresh is reading the device's state into the header; with saveandvalidate
        /// true nothing is read or written.
        /// </summary>
        protected void UpdateData_Worker(bool saveandvalidate)
        {
            // keine UpdateData-Anweisung in einer disposeden Instanz ausführen
            if (this.IsDisposed == true) return;

            // es ist kein SaveAndValidate vorgesehn! Ausblenden!
            if (saveandvalidate == true) return;

            // Image 0 is shown only when the device reports online and the list holds at least two
            // images; every other case selects image 1.
            if (m_itfDevice.DeviceOnline == true && m_oImgLstStatus != null && m_oImgLstStatus.Images.Count >= 2)
            {
                m_oPBoxStatus.Image = m_oImgLstStatus.Images[0];
            }
            else
            {
                m_oPBoxStatus.Image = m_oImgLstStatus.Images[1];
            }

            // Gerätename aktualisieren
            m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
        }
        #endregion

        #region ShowSettingsCtrl_Selected()
        /// <summary>
        /// Re-parents this control (WinForms removes it from any previous parent) and lazily
        /// creates the property and live panels on first call. The tab event handlers are
        /// re-subscribed on each call, so each stays attached only once.
        /// </summary>
        public System.Drawing.Size ShowSettingsCtrl_Selected(System.Windows.Forms.Control oParent, Rectangle oRectShow)
        {
            // keine Anweisungen in einer disposeden Instanz ausführen
            if (this.IsDisposed == true) return new Size(0, 0);

            // Parent eintragen, bindet automatisch mit Add zum alten Parent aus!            
            this.Parent = oParent;

            // The parent just assigned may be null, in which case no tab events are hooked and
            // only the layout below is applied.
            if (this.Parent != null)
            {
                // Hooks the direct parent only when it is a device-settings tab page; the
                // remove-then-add pattern keeps one subscription per event however often the
                // method is called.
                if (this.Parent is ITabPage_DeviceSettings)
                {
                    ITabPage_DeviceSettings oITabPage_DeviceSettings = (ITabPage_DeviceSettings)this.Parent;
                    
                    oITabPage_DeviceSettings.SelectedIndexChanged -= new EventHandler(OnSelectedIndexChanged);
                    oITabPage_DeviceSettings.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
                    oITabPage_DeviceSettings.TabPageSelected -= new EventHandler(OnTabPageSelected);
                    oITabPage_DeviceSettings.TabPageSelected += new EventHandler(OnTabPageSelected);
                    oITabPage_DeviceSettings.TabPageDeSelected -= new EventHandler(OnTabPageDeSelected);
                    oITabPage_DeviceSettings.TabPageDeSelected += new EventHandler(OnTabPageDeSelected);
                }
            }
            
            // Settings Control Bereich aufbauen
            this.Location = oRectShow.Location;
            // Only position and width come from the given rectangle; the height stays as it is, so
            // the returned size keeps the current height.
            this.Width = oRectShow.Width;

            // MenuTitle im Settings Control Bereich aufbauen
            m_oLblDeviceName.Left = 5;
            // The label is inset 5 pixels and shortened by the same amount, e.g. an 856-pixel
            // rectangle gives a label 851 pixels wide starting at x = 5.
            m_oLblDeviceName.Width = oRectShow.Width - 5;
          
            System.Drawing.Rectangle oRectControl = new System.Drawing.Rectangle(m_oLblDeviceName.Left, m_oLblDeviceName.Bottom + 5,
                    m_oLblDeviceName.Width, this.Size.Height - m_oLblDeviceName.Height - 5);
                        
            if (m_oDevicePropertyCtrl == null)
            {
                // The device is asked only while the field is null, so repeated selections reuse
                // the same control until RemoveDeviceSettingsCtrl clears it.
                m_oDevicePropertyCtrl = m_itfDevice.GetNewPropertyCtrl();
            }

            // The device may return null, in which case the left panel is simply left empty.
            if (m_oDevicePropertyCtrl != null)
            {
                if (m_oPnlSettingsData.Controls.Contains(m_oDevicePropertyCtrl) == false)
                {
                    m_oPnlSettingsData.Controls.Add(m_oDevicePropertyCtrl);
                }

                // Docking with Fill makes the device control follow the panel's size, including
                // when the splitter moves.
                m_oDevicePropertyCtrl.Parent = m_oPnlSettingsData;
                m_oDevicePropertyCtrl.Dock = DockStyle.Fill;
                                
                m_oDevicePropertyCtrl.Show();

                // PropertyCtrlLocation im SettingsCtrl Bereich aufbauen
                oRectControl.X += m_oDevicePropertyCtrl.Width + 10;
                oRectControl.Width -= m_oDevicePropertyCtrl.Width + 10;
            }

          
            if (m_oDeviceLiveCtrl == null)
            {
                m_oDeviceLiveCtrl = m_itfDevice.GetNewLiveCtrl();
            }

            // Same handling as the property panel, placed into the right-hand panel; a null result
            // leaves it empty.
            if (m_oDeviceLiveCtrl != null)
            {   
                if (m_oPnlVideoData.Controls.Contains(m_oDeviceLiveCtrl) == false)
                {
                    m_oPnlVideoData.Controls.Add(m_oDeviceLiveCtrl);
                }
                m_oDeviceLiveCtrl.Parent = m_oPnlVideoData;
                m_oDeviceLiveCtrl.Dock = DockStyle.Fill;
                                
                m_oDeviceLiveCtrl.Show();
            }

            // Controls aktualisieren
            DisplayUpdateControls();
            // Forces an immediate repaint so the new layout and refreshed header are visible
            // before the method returns.
            this.Update();
            
            // Returns the control's size after placement, or (0, 0) if it was already disposed.
            return this.Size;
        }
        #endregion

        #endregion

        #region Events
        /// <summary>
        /// Moving the splitter resizes both panels, so a full refresh is run to bring the child
        /// controls up to date.
        /// </summary>
        private void m_oSplitter_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            DisplayUpdateControls();  
        }
        #endregion
    }
}
