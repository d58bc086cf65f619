/*
 * Hosts a device's export-data view inside a tab page, beneath a header that shows the device
 * name. The constructor needs a sequence and a device, and registers the control for help support.
 * ShowExportCtrl_Selected positions the control and creates the device's export view on first use.
 * It also hooks that view's OnDisplayRecordData to the sequence's MultiSequenz.DisplayRecordData
 * event and docks the view into the data panel. Dispose(true) reverses these steps in mirror
 * order: it removes help support, unhooks the handler, then disposes the view.
 * DisplayUpdateControls cascades a refresh to child controls and to the hosted view, then raises
 * DisplayUpdate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using System.ComponentModel;
using System.Diagnostics;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base
{
    public class ExportCtrl : System.Windows.Forms.UserControl, ITabPage_BasicCtrl_V0101
    {
        private System.ComponentModel.Container components = null;
        private IDevice m_itfDevice = null;
        private SingleSequenz m_oSingleSequenz = null;

        private System.Windows.Forms.Panel m_oPnlVideoData;
        private System.Windows.Forms.Panel m_oPnlTop;
        private System.Windows.Forms.Label m_oLblDeviceName;
        private System.Windows.Forms.PictureBox m_oPBoxDeviceCtrl;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Hosted export view, created lazily by ShowExportCtrl_Selected; it stays null until then
        /// and again after disposal.
        /// </summary>
        private System.Windows.Forms.Control m_oExportCtrl;

        /// <summary>
        /// Guards the managed cleanup in Dispose so that a second Dispose(true) call skips it.
        /// </summary>
        protected bool m_bIsDisposed;

        public ExportCtrl(SingleSequenz oSingleSequenz, IDevice itfDevice)            
        {
            if (oSingleSequenz == null) {
                throw new ArgumentNullException("SingleSequenz oSingleSequenz", "ExportCtrl(): Contructor was called with null reference");
            }

            if (itfDevice == null) {
                throw new ArgumentNullException("IDevice itfDevice", "ExportCtrl(): Contructor was called with null reference");
            }

            m_oSingleSequenz = oSingleSequenz;
            m_itfDevice = itfDevice;
            
            InitializeComponent();
            
            // Help registration comes last, after both fields are set and the child controls
            // exist.
            m_oSingleSequenz.AddHelpSupport(this);            
        }

        /// <summary>
        /// The finalizer passes false, so Dispose skips all unhooking and releasing and only calls
        /// the base.
        /// </summary>
        ~ExportCtrl()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_bIsDisposed)
            {
                m_bIsDisposed = true;
                // If the sequence does not implement IHelp_Host_V0102, help support is not removed
                // and only a trace line is written.
                IHelp_Host_V0102 itfHelpHost = m_oSingleSequenz as IHelp_Host_V0102;
                if (itfHelpHost != null) {
                    itfHelpHost.RemoveHelpSupport(this);
                }
                else {
                    Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
                }



                //Remove CtrlEvents if m_oSingleSequenz was not Disposed previously (e.g. in case of Import)
                if (m_oSingleSequenz != null)
                {
                    if (m_oExportCtrl != null)
                    {
                        IDevice_ExportCtrl iDevExportCtrl = m_oExportCtrl as IDevice_ExportCtrl;
                        if (iDevExportCtrl != null)
                        {
                            if (m_oSingleSequenz.MultiSequenz != null)
                            {
                                // A new delegate with the same target and method matches the one
                                // added in ShowExportCtrl_Selected, so this removes that
                                // subscription.
                                m_oSingleSequenz.MultiSequenz.DisplayRecordData -= new DisplayData(iDevExportCtrl.OnDisplayRecordData);
                            }
                        }
                    }
                }


                // delete export data display usercontrol
                if (m_oExportCtrl != null)
                {
                    // The view comes from the device's GetNewExportCtrl, but this control disposes
                    // it.
                    m_oExportCtrl.Dispose();
                }
                m_oExportCtrl = null;

                m_oSingleSequenz = null;
                m_itfDevice = null;
            }

            // The hosted view and event hooks above, like the designer container, are released
            // only when disposing.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportCtrl));

            this.m_oPnlVideoData = new System.Windows.Forms.Panel();
            this.m_oPnlTop = new System.Windows.Forms.Panel();
            this.m_oLblDeviceName = new System.Windows.Forms.Label();
            this.m_oPBoxDeviceCtrl = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();

            this.m_oPnlTop.SuspendLayout();
            this.SuspendLayout();
            
            // 
            // m_oPnlVideoData
            // 
            this.m_oPnlVideoData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlVideoData.Location = new System.Drawing.Point(5, 29);
            this.m_oPnlVideoData.Name = "m_oPnlVideoData";
            this.m_oPnlVideoData.Size = new System.Drawing.Size(630, 311);
            this.m_oPnlVideoData.TabIndex = 14;

            //
            // m_oPnlTop
            //
            this.m_oPnlTop.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.m_oPnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;         
            this.m_oPnlTop.Controls.Add(this.m_oLblDeviceName);
            this.m_oPnlTop.Controls.Add(this.m_oPBoxDeviceCtrl);
            this.m_oPnlTop.Controls.Add(this.label2);
            
            this.m_oPnlTop.Dock = DockStyle.Top;
            this.m_oPnlTop.Location = new System.Drawing.Point(5, 5);
            this.m_oPnlTop.Name = "m_oPnlTop";
            this.m_oPnlTop.Size = new System.Drawing.Size(630, 24);
            this.m_oPnlTop.TabIndex = 8;
            // 
            // m_oLblDeviceName
            // 
            this.m_oLblDeviceName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceName.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((System.Byte)(0)));
            this.m_oLblDeviceName.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_oLblDeviceName.Location = new System.Drawing.Point(20, 0);
            this.m_oLblDeviceName.Name = "m_oLblDeviceName";
            this.m_oLblDeviceName.Size = new System.Drawing.Size(606, 20);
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
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("MetaPlusLF", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((System.Byte)(0)));
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(626, 20);
            this.label2.TabIndex = 0;
            this.label2.Text = "Name";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // ExportCtrl
            // 
            this.Controls.Add(this.m_oPnlVideoData);
            this.Controls.Add(this.m_oPnlTop);
            this.DockPadding.All = 5;
            this.Name = "ExportCtrl";
            this.Size = new System.Drawing.Size(640, 345);
            this.m_oPnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Has the EventHandler signature, so it can be subscribed directly to a language-change
        /// event.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, System.EventArgs e)
        {
            Translate();
        }

        protected void Translate()
        {
            Interfaces.IDevicePlugInModule_SBOX_M oPlugInModule = m_oSingleSequenz.PlugInModule;            
        }
                
        #endregion

        #region ITabPageCtrl members

        public event System.EventHandler SelectedIndexChanged;
        public event System.EventHandler TabPageSelected;
        public event System.EventHandler TabPageDeSelected;

        private void OnSelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        private void OnTabPageSelected(System.Object sender, System.EventArgs e)
        {
            // The device name is refreshed before TabPageSelected subscribers run, so they see the
            // current label.
            UpdateData(false);
            if (TabPageSelected != null) TabPageSelected(sender, e);
        }

        private void OnTabPageDeSelected(System.Object sender, System.EventArgs e)
        {
            if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
        }
        #endregion

        #region Persistence support
        public void LoadPreferences(string strFamilyPath)
        {
        }

        public void SavePreferences(string strFamilyPath)
        {         
        }
        #endregion


        #region Display update support

        protected bool m_bEnableDisplayUpdate = true;
        /// <summary>
        /// When false, both DisplayUpdateControls and DisplayUpdate_Raise return at once,
        /// suppressing the whole cascade and the event.
        /// </summary>
        public bool EnableDisplayUpdate
        {
            get { return m_bEnableDisplayUpdate; }
            set { m_bEnableDisplayUpdate = value; }
        }
        
        public virtual void DisplayUpdateControls()
        {
            if (!m_bEnableDisplayUpdate)
                return;

            //update all controls that support it
            foreach (Control cControl in this.Controls)
            {
                // Only direct children are visited here; the hosted export view sits inside
                // m_oPnlVideoData, so it is reached by the separate step below.
                ITabPage_BasicCtrl basecontrol = cControl as ITabPage_BasicCtrl;
                if (basecontrol != null)
                {
                    basecontrol.DisplayUpdateControls();
                }
            }

            //update the subordinated basectrl
            if (m_oExportCtrl != null)
            {
                ITabPage_BasicCtrl basecontrol = m_oExportCtrl as ITabPage_BasicCtrl;
                if (basecontrol != null)
                {
                    basecontrol.DisplayUpdateControls();
                }
            }

            DisplayUpdate_Raise();
        }

        public event System.EventHandler DisplayUpdate;

        /// <summary>
        /// Subscribers receive this control as sender and null instead of an EventArgs instance.
        /// </summary>
        public void DisplayUpdate_Raise()
        {
            if (!m_bEnableDisplayUpdate)
                return;

            // raise event
            if (DisplayUpdate != null)
                DisplayUpdate(this, null);
        }     

        protected delegate void UpdateDataInvoker(bool saveandvalidate);

        /// <summary>
        /// Off the UI thread, the call is marshalled with the synchronous Invoke, so the caller
        /// blocks until UpdateData_Worker has run on the UI thread.
        /// </summary>
        public virtual void UpdateData(bool saveandvalidate)
        {
            if (this.InvokeRequired)
            {
                UpdateDataInvoker uinv = new UpdateDataInvoker(UpdateData_Worker);
                object[] args = new object[1];
                args[0] = saveandvalidate;                            
                this.Invoke(uinv, args);
                return;
            }

            UpdateData_Worker(saveandvalidate);
        }

        protected void UpdateData_Worker(bool saveandvalidate)
        {
            // The save-and-validate direction has nothing to write back; only the load direction
            // (false) changes the display.
            if (saveandvalidate)
                return;

            // Pulls the name from the device each time, so the label follows later name changes on
            // the next UpdateData(false).
            m_oLblDeviceName.Text = m_itfDevice.GetDisplayName();
     
            return;
        }

        #endregion

        #region ShowExportCtrl

        /// <summary>
        /// Shows the device's export data control below the device name.
        /// </summary>
        public System.Drawing.Size ShowExportCtrl_Selected(System.Windows.Forms.Control oParent, System.Drawing.Rectangle oRectShow)
        {
            // Set Position and size on parent
            this.Location = oRectShow.Location;
            // Only location and width come from the rectangle; the height stays as it is.
            this.Width = oRectShow.Width;

            // Set Output for Device name
            m_oLblDeviceName.Left = 5;
            // Insets the label 5 pixels so that it ends at the rectangle's right edge; with a
            // width of 400 the label becomes 395 wide.
            m_oLblDeviceName.Width = oRectShow.Width - 5;

            // Set Output for commands 
            System.Drawing.Rectangle rectCtrl = new System.Drawing.Rectangle(m_oLblDeviceName.Left, m_oLblDeviceName.Bottom + 5, 
                m_oLblDeviceName.Width, this.Size.Height - m_oLblDeviceName.Height - 5);
            rectCtrl.X += 200;
            rectCtrl.Width -= 210;

            // lazy instantiation
            if (m_oExportCtrl == null)
            {
                // If the device returns null, nothing is hosted, and the next call tries to create
                // the view again.
                m_oExportCtrl = m_itfDevice.GetNewExportCtrl();
                IDevice_ExportCtrl iDevExportCtrl = m_oExportCtrl as IDevice_ExportCtrl;
                if (iDevExportCtrl != null)
                {
                    if (m_oSingleSequenz.MultiSequenz != null)
                    {
                        // The handler is added only when the view implements IDevice_ExportCtrl
                        // and MultiSequenz exists at this moment. It is added once per view,
                        // because this block runs only while m_oExportCtrl is null.
                        m_oSingleSequenz.MultiSequenz.DisplayRecordData += new DisplayData(iDevExportCtrl.OnDisplayRecordData);
                    }
                }                                
            }

            if (m_oExportCtrl != null)
            {
                // Repeated selections reuse the same view, so the Contains check keeps it from
                // being added to the panel twice.
                if (!m_oPnlVideoData.Controls.Contains(m_oExportCtrl))
                    m_oPnlVideoData.Controls.Add(m_oExportCtrl);

                m_oExportCtrl.Parent = m_oPnlVideoData;
                m_oExportCtrl.Dock = DockStyle.Fill;
                m_oExportCtrl.Show();
            }

            // Refreshes the device name, then forces a synchronous repaint. The returned Size has
            // the requested width and the unchanged height, for example 400 by 345 for a 400-wide
            // rectangle with the designer height.
            UpdateData(false);
            this.Update();

            //return size of this control
            return this.Size;
        }

        #endregion
    }
}
