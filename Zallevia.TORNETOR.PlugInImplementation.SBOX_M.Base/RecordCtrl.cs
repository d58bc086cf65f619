/*
 * A Windows Forms user control that shows one device's record view below a header strip holding
 * the device's display name. When it loads, it walks up its parent chain to the nearest
 * ITabPage_BasicCtrl and subscribes to that control's selection events. It passes those events on
 * through its own events and unhooks them again on Dispose. The device-specific record control is
 * created lazily through the device when oShowRecordCtrl_Selected runs, and it is hosted in the
 * fill panel. UpdateData moves label refreshes onto the control's UI thread, and once disposed,
 * the update and show paths return early.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using Zallevia.Common;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base {
    public class RecordCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl_V0101 {

        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Panel m_oPnlRecordData;
        private System.Windows.Forms.Panel m_oPnlTop;
        private System.Windows.Forms.Label m_oLblDeviceName;
        private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;

        /// <summary>
        /// Both references are non-null from the constructor until Dispose(true) clears them; code
        /// that uses them later depends on the m_bIsDisposed checks in UpdateData_Worker and
        /// oShowRecordCtrl_Selected.
        /// </summary>
        private IDevice m_itfDevice = null;
        private SingleSequenz m_oSingleSequenz = null;
        /// <summary>
        /// Null until the first oShowRecordCtrl_Selected call, and null again after
        /// RemoveDeviceRecordCtrl; this control disposes it, so it is never handed back to the
        /// device.
        /// </summary>
        private System.Windows.Forms.Control m_oDeviceRecordCtrl = null;

        /// <summary>
        /// Backing delegates for the passed-on tab events; they change only through the lock-free
        /// add/remove accessors below.
        /// </summary>
        private System.EventHandler m_evSelectedIndexChanged;
        private System.EventHandler m_evTabPageSelected;
        private System.EventHandler m_evTabPageDeSelected;
        
        /// <summary>
        /// Set only inside Dispose(true), and never reset; DisplayUpdateControls, UpdateData_Worker
        /// and oShowRecordCtrl_Selected test it so no work is done while the control is being torn
        /// down.
        /// </summary>
        protected bool m_bIsDisposed = false;

        // 
        // property EnableDisplayUpdate (set/get) 
        // 
        protected bool m_bEnableDisplayUpdate = true; // default = enabled 


        /// <summary>
        /// Both arguments are required; registration with the help system happens after
        /// InitializeComponent, so the child panels and label already exist when the sequence
        /// receives this control.
        /// </summary>
        public RecordCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice) {
            if (oSingleSequenz == null) {
                throw new System.ArgumentNullException("SingleSequenz oSingleSequenz", "RecordCtrl(): Contructor was called with null reference");
            }
            if (itfDevice == null) {
                throw new System.ArgumentNullException("IDevice itfDevice", "RecordCtrl(): Contructor was called with null reference");
            }

            m_oSingleSequenz = oSingleSequenz;
            m_itfDevice = itfDevice;
            
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // add as Host to help system
            m_oSingleSequenz.AddHelpSupport(this);
        }

        /// <summary>
        /// The finalizer calls Dispose(false), so the help-system and tab-event cleanup below runs
        /// only on an explicit Dispose; the m_bIsDisposed flag keeps that cleanup to a single pass.
        /// </summary>
        ~RecordCtrl() {
            this.Dispose(false);
        }

        /// <summary> Clean up any resources being used. </summary>
        protected override void Dispose( bool disposing ) {
            // Cleanup runs once: a second Dispose(true) skips this block but still reaches
            // components.Dispose and base.Dispose below.
            if( disposing && m_bIsDisposed != true ) {
                m_bIsDisposed = true;

                // Remove as Host from help system
                IHelp_Host_V0102 itfHelpHost = m_oSingleSequenz;
                if (itfHelpHost != null) {
                    itfHelpHost.RemoveHelpSupport(this);
                }
                else {
                    System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
                }
                
                // unbind and dispose availablle record control
                this.RemoveDeviceRecordCtrl();
                m_oDeviceRecordCtrl = null;

                // find tabpage and driver object and remove tab selection events
                Control ctrl = this.Parent;
                bool bFound = false;
                // Stops at the first ancestor that implements ITabPage_BasicCtrl, or at the top of
                // the chain, in which case nothing is unsubscribed.
                while (ctrl != null && bFound == false) {
                    if (ctrl is ITabPage_BasicCtrl) {
                        bFound = true;
                    }
                    else {
                        ctrl = ctrl.Parent;
                    }
                }
                if (bFound == true) {
                    ITabPage_BasicCtrl itfTabPage = (ITabPage_BasicCtrl)ctrl;
                    itfTabPage.SelectedIndexChanged -= new System.EventHandler(this.OnSelectedIndexChanged);
                    itfTabPage.TabPageSelected -= new System.EventHandler(this.OnTabPageSelected);
                    itfTabPage.TabPageDeSelected -= new System.EventHandler(this.OnTabPageDeSelected);
                }

                // release data
                m_itfDevice = null;
                m_oSingleSequenz = null;
            }


            // Runs on every Dispose(true), even a repeated one, while the finalizer path
            // (disposing false) reaches only base.Dispose.
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary> Required method for Designer support - do not modify the contents of this method with the code editor. </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RecordCtrl));
            this.m_oPnlRecordData = new System.Windows.Forms.Panel();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oPnlRecordData
            // 
            this.m_oPnlRecordData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlRecordData.Location = new System.Drawing.Point(0, 24);
            this.m_oPnlRecordData.Name = "m_oPnlRecordData";
            this.m_oPnlRecordData.Size = new System.Drawing.Size(528, 232);
            this.m_oPnlRecordData.TabIndex = 16;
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
            this.m_oPnlTop.Size = new System.Drawing.Size(528, 24);
            this.m_oPnlTop.TabIndex = 17;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(504, 20);
            this.m_oLblDeviceName.TabIndex = 2;
            this.m_oLblDeviceName.Text = "Name";
            this.m_oLblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            // RecordCtrl
            // 
            this.Controls.Add(this.m_oPnlRecordData);
            this.Controls.Add(this.m_oPnlTop);
            this.Name = "RecordCtrl";
            this.Size = new System.Drawing.Size(528, 256);
            this.Load += new System.EventHandler(this.RecordCtrl_Load);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Parent is known only once the control is placed, hence the search here rather than in
        /// the constructor; for a RecordCtrl in a Panel on a tab page implementing
        /// ITabPage_BasicCtrl, the first step lands on the Panel, which fails the test, and the
        /// second step finds the tab page and subscribes.
        /// </summary>
        private void RecordCtrl_Load(object sender, System.EventArgs e) {
            // find tabpage and driver object and add tab selection events
            Control ctrl = this.Parent;
            bool bFound = false;
            while (ctrl != null && bFound == false) {
                if (ctrl is ITabPage_BasicCtrl) {
                    bFound = true;
                }
                else {
                    ctrl = ctrl.Parent;
                }
            }
            if (bFound == true) {
                ITabPage_BasicCtrl itfTabPage = (ITabPage_BasicCtrl)ctrl;
                itfTabPage.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
                itfTabPage.TabPageSelected += new System.EventHandler(this.OnTabPageSelected);
                itfTabPage.TabPageDeSelected += new System.EventHandler(this.OnTabPageDeSelected);
            }
        }

        /// <summary>
        /// Disposes first, then removes the control from the panel only if it is still listed, so
        /// the call is harmless when the control was never added; after it,
        /// oShowRecordCtrl_Selected asks the device for a fresh control.
        /// </summary>
        public void RemoveDeviceRecordCtrl() {
            // remove ctrl
            if (this.m_oDeviceRecordCtrl != null) {
                this.m_oDeviceRecordCtrl.Dispose();
                if (m_oPnlRecordData.Controls.Contains(this.m_oDeviceRecordCtrl) == true) {
                    this.m_oPnlRecordData.Controls.Remove(this.m_oDeviceRecordCtrl);
                }
                this.m_oDeviceRecordCtrl = null;
            }
        }

        /// <summary>MultiLanguage Notification</summary>
        public virtual void OnLanguageChanged(object sender, System.EventArgs e) {
            this.Translate();
        }

        /// <summary>
        /// Needs m_oSingleSequenz, so it is only valid before Dispose has cleared that field.
        /// </summary>
        protected void Translate() {
            object oPlugInModule = m_oSingleSequenz.PlugInModule;
        }

        #region ITabPage Members

        //=============================================================
        // protected and private events forwarding 
        //=============================================================

        public event System.EventHandler SelectedIndexChanged {
            // Lock-free add: combine with a snapshot and store it only if the field still equals
            // that snapshot; e.g. if another thread stored h1 first, CompareExchange returns h1,
            // which differs from the old null snapshot, so the loop combines again with h1 and no
            // handler is lost.
            add {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evSelectedIndexChanged;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evSelectedIndexChanged, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            // Delegate.Remove yields null once the last handler is gone, and returns the list
            // unchanged for a handler that is not in it, so the loop then ends after one pass.
            remove {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evSelectedIndexChanged;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evSelectedIndexChanged, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }
        public event System.EventHandler TabPageSelected {
            add {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evTabPageSelected;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evTabPageSelected, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evTabPageSelected;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evTabPageSelected, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }
        public event System.EventHandler TabPageDeSelected {
            add {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evTabPageDeSelected;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evTabPageDeSelected, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evTabPageDeSelected;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evTabPageDeSelected, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// The tab control's original sender and args are passed on unchanged, so subscribers see
        /// the tab control as the source.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, System.EventArgs e) {
            // forward event from TabControl for processing to current DeviceTabCtrl
            if (this.m_evSelectedIndexChanged != null) {
                m_evSelectedIndexChanged(sender, e);
            }
        }
        /// <summary>
        /// The header label is refreshed before subscribers are notified, so they run after the
        /// device name has been updated.
        /// </summary>
        private void OnTabPageSelected(object sender, System.EventArgs e) {
            this.UpdateData(false);
            // forward event from TabControl for processing to current DeviceTabCtrl
            if (this.m_evTabPageSelected != null) {
                m_evTabPageSelected(sender, e);
            }
        }
        private void OnTabPageDeSelected(object sender, System.EventArgs e) {
            // forward event from TabControl for processing to current DeviceTabCtrl
            if (this.m_evTabPageDeSelected != null) {
                m_evTabPageDeSelected(sender, e);
            }
        }

        //=============================================================


        /// <summary>positioning data</summary>
        public virtual void LoadPreferences(string strFamilyPath) {

        }

        /// <summary>positioning data</summary>
        public virtual void SavePreferences(string strFamilyPath) {

        }

        #endregion

        // 
        // property EnableDisplayUpdate (set/get) 
        // 
        public bool EnableDisplayUpdate {
            // Gates only DisplayUpdateControls and DisplayUpdate_Raise; UpdateData and
            // tab-selection refreshes still run while it is false.
            set {
                m_bEnableDisplayUpdate = value;
            }
            get {
                return m_bEnableDisplayUpdate;
            }
        }

        /// <summary>
        /// Order: leave if updates are disabled or the control is disposed, refresh the hosted
        /// device control, then the header, and finally raise DisplayUpdate.
        /// </summary>
        public virtual void DisplayUpdateControls() {
            
            // check, if update grants
            if (m_bEnableDisplayUpdate == false) {
                return;
            }

            // check, if display is updated during close down
            if (m_bIsDisposed == true) {
                return;
            }

            // optional display update of subcontrols
            if (m_oDeviceRecordCtrl != null && m_oDeviceRecordCtrl is ITabPage_BasicCtrl) {
                ((ITabPage_BasicCtrl)m_oDeviceRecordCtrl).DisplayUpdateControls();
            }

            // update front screen data
            UpdateData(false);

            // raise event for subscriber
            this.DisplayUpdate_Raise();
        }

        //=============================================================

        private System.EventHandler m_evDisplayUpdate;

        public event System.EventHandler DisplayUpdate {
            add {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evDisplayUpdate;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Combine(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evDisplayUpdate, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
            remove {
                System.EventHandler oldHandler;
                System.EventHandler currentHandler = m_evDisplayUpdate;
                do {
                    oldHandler = currentHandler;
                    System.EventHandler newHandler = (System.EventHandler)System.Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_evDisplayUpdate, newHandler, oldHandler);
                } while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises the <see cref="DisplayUpdate"/> event.
        /// </summary>
        public void DisplayUpdate_Raise() {

            // Checked again here because the method is public and may be called without going
            // through DisplayUpdateControls; subscribers receive this as sender and null as
            // EventArgs.
            if (this.m_bEnableDisplayUpdate == false) {
                return;
            }

            // raise the event
            if (this.m_evDisplayUpdate != null) {
                m_evDisplayUpdate(this, null);
            }
        }

        //=============================================================

        protected delegate void UpdateDataInvoker(bool saveandvalidate);

        /// <summary>
        /// InvokeRequired is true on threads other than the one owning the handle; Invoke then
        /// blocks until UpdateData_Worker has run on that thread, with the bool boxed into the
        /// argument array that UpdateDataInvoker expects.
        /// </summary>
        virtual public void UpdateData(bool saveandvalidate) {
            if (this.InvokeRequired == true) {
                // assemble parameter array
                object[] args = new object[1];
                args[0] = saveandvalidate;
                // invoke method
                this.Invoke(new UpdateDataInvoker(this.UpdateData_Worker), args);
            }
            else {
                // direct invoke
                UpdateData_Worker(saveandvalidate);
            }
        }

        /// <summary>
        /// Only the false direction does anything here: it copies the device's display name into
        /// the header label, while true returns without change.
        /// </summary>
        protected void UpdateData_Worker(bool saveandvalidate) {
            // check, if class is disposed
            if (m_bIsDisposed == true) {
                return;
            }

            // Exit without update, if update is done from data
            if (saveandvalidate == true) {
                return;
            }

            // ============================================================
            // local data

            // device name
            m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
        }

        //=============================================================
        //
        // SubControl Management
        //

        public Size oShowRecordCtrl_Selected(Control oParent, Rectangle oRectShow) {

            // check if class is disposed
            if (m_bIsDisposed == true) {
                return new Size(0,0);
            }

            // create ctrl if needed
            if (this.m_oDeviceRecordCtrl == null) {
                // create device record control
                this.m_oDeviceRecordCtrl = m_itfDevice.GetNewRecordCtrl();
            }
            // add control to record or process data panel
            if (this.m_oDeviceRecordCtrl != null) {
                // The Contains test makes repeated selections idempotent: the second and later
                // calls skip the add and show and only refresh data.
                if (m_oPnlRecordData.Controls.Contains(this.m_oDeviceRecordCtrl) == false) {
                    m_oPnlRecordData.Controls.Add(this.m_oDeviceRecordCtrl);
                    this.m_oDeviceRecordCtrl.Parent = m_oPnlRecordData;
                    this.m_oDeviceRecordCtrl.Dock = DockStyle.Fill;
                    this.m_oDeviceRecordCtrl.Show();
                }
            }
            // update displayed data
            this.UpdateData(false);

            // update ourselved
            this.Update();

            // return actual size (width)
            return this.Size;
        }


        //
        //=============================================================





        private void pictureBox1_Click(object sender, System.EventArgs e) {

        }
    }
}
