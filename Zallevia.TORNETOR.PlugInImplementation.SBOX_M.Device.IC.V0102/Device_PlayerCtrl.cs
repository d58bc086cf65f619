/*
 * Shows recorded frames of a device in a WinForms user control: a picture box sized to keep the
 * frame's proportions, a status list with frame number and times, and a list of I/O values. A
 * frame time arrives through OnDisplayRecordData, or comes from the list's GetMinTime on Load.
 * UpdateRecordData then looks up the sequence entry for that time in the device's
 * Record_SequenzDataList and rewrites only the texts and images that changed. The flags
 * m_bForceGetImage and m_bForceRedraw make the next update reload the frame or refit the picture
 * even when the frame counter is unchanged; resize, visibility, tab, style and language events set
 * them. Handlers on the device and on the enclosing tab page are attached in the constructor and
 * in Load, and detached in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
    /// <summary>
    /// Implements the three control interfaces by exposing Device and by passing on the enclosing
    /// tab page's events. All frame display work runs on the UI thread, reached either directly or
    /// through Invoke.
    /// </summary>
    public class Device_PlayerCtrl : UserControl, IDevice_PlayerCtrl, IDevice_BasicCtrl, ITabPage_BasicCtrl
    {
        private IContainer components;
        /// <summary>
        /// Docked right next to m_oPnlIOStatus, so dragging it resizes the status panel and,
        /// through m_oSplitter_SplitterMoved, refits the picture.
        /// </summary>
        private Splitter m_oSplitter;
        private Panel m_oPnlIOStatus;
        private ListView m_oLstVIOList;
        /// <summary>
        /// UpdateRecordData sets its size so that it fits inside m_oPnlImage with the frame's
        /// aspect ratio; the constructor sets StretchImage, so the frame fills exactly that size.
        /// </summary>
        private PictureBox m_oImageCtrl;
        private Panel m_oPnlImage;
        /// <summary>
        /// Supplies the state images of the I/O list. UpdateRecordData uses index 0 for the value
        /// "0" and index 2 for any other value.
        /// </summary>
        private ImageList m_oImgLstVariables;
        private ListView m_oLstVStatus;
        private ColumnHeader m_oColHTitle;
        private ColumnHeader m_oColHValue;
        private ColumnHeader m_oColStatusName;
        private ColumnHeader m_oColStatusValue;
        private Panel m_oPnlVideoTitel;
        private Label m_oLblDeviceTitle;
        private Label m_oLblVideoTitle;
        private Panel m_oPnlPlayerToolbar;
        private ComboBox m_oCmBImageProcess;
        private Label m_oLblVideoDisplay;
        private ContextMenu m_oCntxtMenu;
        private MenuItem m_oMnuItem_SaveImage;
        private Button m_oBtnShowDeviceProperties;


        #region IDevice_BasicCtrl Member

        public IDevice Device
        {
            get { return m_oDevice; }
        }
        /// <summary>
        /// Public field behind the Device property. Dispose sets it to null, and after that the
        /// handlers that check it do nothing.
        /// </summary>
        public Device_Device m_oDevice = null;

        #endregion


        #region Contructor / Destructor

        /// <summary>
        /// Throws ArgumentNullException when no device is given, so every later use of m_oDevice
        /// before Dispose can rely on it.
        /// </summary>
        public Device_PlayerCtrl(Device_Device oDevice)
            : base()
        {
            if (oDevice == null) throw new ArgumentNullException("Device oDevice", "Device_PlayerCtrl(): Contructor was called with null reference");
            this.m_oDevice = oDevice;

            // This call is required by the Windows Form Designer.
            this.InitializeComponent();

            // Anmeldung für HelpMessages (muss nach InitializeComponent() sein)
            ((IHelp_Provider)this.Device).AddHelpSupport(this);

            // Anmeldung für Languagechanged
            if (m_oDevice.Translation_Host != null)
            {
                m_oDevice.Translation_Host.LanguageChanged += new EventHandler(this.OnLanguageChanged);
            }
            // Fills the combo box items before anything selects an index in it, and sets all
            // captions from the device's translation provider.
            this.Translate();

            // StretchImage makes the frame fill the picture box exactly; UpdateRecordData sizes
            // the box itself to keep the frame's proportions.
            m_oImageCtrl.SizeMode = PictureBoxSizeMode.StretchImage;
            // Style 0 is the full layout with toolbar, status panel and splitter. The setter also
            // requests a display, which returns at once while the control is not yet visible.
            DisplayStyle = 0;
            // Dispose removes this handler again, together with the LanguageChanged handler above.
            m_oDevice.Record_SequenzDataList.DisplayStyleChanged += new EventHandler(this.OnDisplayStyleChanged);
        }

        ~Device_PlayerCtrl()
        {
            // Passing false makes Dispose skip every unsubscription step, which would touch other
            // managed objects.
            this.Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // In the finalizer path only the base class is released; all the unhooking below needs
            // managed objects.
            if (!disposing)
            {
                base.Dispose(disposing);
                return;
            }

            // Removing of the Help provider
            IHelp_Host_V0102 oHelpHost = this.Device as IHelp_Host_V0102;
            if (oHelpHost != null)
            {
                ((IHelp_Provider_V0102)oHelpHost).RemoveHelpSupport(this);
            }
            else
            {
                // The device does not implement the help host interface, so nothing is removed and
                // only a trace line is written.
                System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }

            // De-Registrierung für SelectedIndexChanged des TabPage's, sofern vorhanden
            Control oParent = this.Parent;
            // Walks up the parent chain to the nearest ITabPage_BasicCtrl ancestor, as
            // Device_PlayerCtrl_Load does, so the same tab page's three events are detached.
            // Starting at Parent keeps this control, which implements that interface too, out of
            // the search.
            bool isFound = false;
            while ((oParent != null) && !isFound)
            {
                if (oParent is ITabPage_BasicCtrl) isFound = true;
                else oParent = oParent.Parent;
            }
            if (isFound)
            {
                ITabPage_BasicCtrl oTabPage = (ITabPage_BasicCtrl)oParent;
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so it matches the one added in Load.
                oTabPage.SelectedIndexChanged -= new EventHandler(this.OnSelectedIndexChanged);
                oTabPage.TabPageSelected -= new EventHandler(this.OnTabPageSelected);
                oTabPage.TabPageDeSelected -= new EventHandler(this.OnTabPageDeSelected);
            }


            //  Abmelden von Gerätezugehörenden Events 
            if (m_oDevice != null)
            {
                if (m_oDevice.Translation_Host != null) m_oDevice.Translation_Host.LanguageChanged -= new EventHandler(this.OnLanguageChanged);
                if (m_oDevice.Record_SequenzDataList != null) m_oDevice.Record_SequenzDataList.DisplayStyleChanged -= new EventHandler(this.OnDisplayStyleChanged);
            }
            // After this point the device-dependent handlers see null and return early.
            m_oDevice = null;

            // Free memory off the image control.
            if (m_oImageCtrl != null) m_oImageCtrl.Image = null;
            // Dropping the last frame makes DisplayPreferredAspectRatio fall back to 4/3.
            m_oSequenzDataImage = null;


            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }





        /// <summary>
        /// Docking is laid out from the last control added to the first. The title panel is added
        /// last, so it takes the full top width first; then come the status panel, the splitter on
        /// the right, the toolbar on top, and the image panel filling what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_PlayerCtrl));
            this.m_oSplitter = new System.Windows.Forms.Splitter();
            this.m_oPnlIOStatus = new System.Windows.Forms.Panel();
            this.m_oLstVIOList = new System.Windows.Forms.ListView();
            this.m_oColHTitle = new System.Windows.Forms.ColumnHeader();
            this.m_oColHValue = new System.Windows.Forms.ColumnHeader();
            this.m_oImgLstVariables = new System.Windows.Forms.ImageList(this.components);
            this.m_oLstVStatus = new System.Windows.Forms.ListView();
            this.m_oColStatusName = new System.Windows.Forms.ColumnHeader();
            this.m_oColStatusValue = new System.Windows.Forms.ColumnHeader();
            this.m_oImageCtrl = new System.Windows.Forms.PictureBox();
            this.m_oPnlImage = new System.Windows.Forms.Panel();
            this.m_oPnlVideoTitel = new System.Windows.Forms.Panel();
            this.m_oLblDeviceTitle = new System.Windows.Forms.Label();
            this.m_oLblVideoTitle = new System.Windows.Forms.Label();
            this.m_oPnlPlayerToolbar = new System.Windows.Forms.Panel();
            this.m_oCmBImageProcess = new System.Windows.Forms.ComboBox();
            this.m_oLblVideoDisplay = new System.Windows.Forms.Label();
            this.m_oCntxtMenu = new System.Windows.Forms.ContextMenu();
            this.m_oMnuItem_SaveImage = new System.Windows.Forms.MenuItem();
            this.m_oBtnShowDeviceProperties = new System.Windows.Forms.Button();
            this.m_oPnlIOStatus.SuspendLayout();
            this.m_oPnlImage.SuspendLayout();
            this.m_oPnlVideoTitel.SuspendLayout();
            this.m_oPnlPlayerToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oSplitter
            // 
            this.m_oSplitter.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_oSplitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_oSplitter.Location = new System.Drawing.Point(408, 16);
            this.m_oSplitter.Name = "m_oSplitter";
            this.m_oSplitter.Size = new System.Drawing.Size(8, 344);
            this.m_oSplitter.TabIndex = 4;
            this.m_oSplitter.TabStop = false;
            this.m_oSplitter.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.m_oSplitter_SplitterMoved);
            // 
            // m_oPnlIOStatus
            // 
            this.m_oPnlIOStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPnlIOStatus.Controls.Add(this.m_oLstVIOList);
            this.m_oPnlIOStatus.Controls.Add(this.m_oLstVStatus);
            this.m_oPnlIOStatus.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_oPnlIOStatus.Location = new System.Drawing.Point(416, 16);
            this.m_oPnlIOStatus.Name = "m_oPnlIOStatus";
            this.m_oPnlIOStatus.Size = new System.Drawing.Size(240, 344);
            this.m_oPnlIOStatus.TabIndex = 5;
            // 
            // m_oLstVIOList
            // 
            this.m_oLstVIOList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColHTitle,
            this.m_oColHValue});
            this.m_oLstVIOList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLstVIOList.GridLines = true;
            this.m_oLstVIOList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_oLstVIOList.Location = new System.Drawing.Point(0, 112);
            this.m_oLstVIOList.Name = "m_oLstVIOList";
            this.m_oLstVIOList.Size = new System.Drawing.Size(238, 230);
            this.m_oLstVIOList.SmallImageList = this.m_oImgLstVariables;
            this.m_oLstVIOList.StateImageList = this.m_oImgLstVariables;
            this.m_oLstVIOList.TabIndex = 1;
            this.m_oLstVIOList.View = System.Windows.Forms.View.Details;
            // 
            // m_oColHTitle
            // 
            this.m_oColHTitle.Text = "Variablen:";
            this.m_oColHTitle.Width = 150;
            // 
            // m_oColHValue
            // 
            this.m_oColHValue.Text = "Wert";
            this.m_oColHValue.Width = 180;
            // 
            // m_oImgLstVariables
            // 
            this.m_oImgLstVariables.ImageSize = new System.Drawing.Size(16, 16);
            this.m_oImgLstVariables.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_oImgLstVariables.ImageStream")));
            this.m_oImgLstVariables.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_oLstVStatus
            // 
            this.m_oLstVStatus.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oColStatusName,
            this.m_oColStatusValue});
            this.m_oLstVStatus.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oLstVStatus.GridLines = true;
            this.m_oLstVStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_oLstVStatus.Location = new System.Drawing.Point(0, 0);
            this.m_oLstVStatus.Name = "m_oLstVStatus";
            this.m_oLstVStatus.Size = new System.Drawing.Size(238, 112);
            this.m_oLstVStatus.TabIndex = 0;
            this.m_oLstVStatus.View = System.Windows.Forms.View.Details;
            // 
            // m_oColStatusName
            // 
            this.m_oColStatusName.Text = "Status";
            this.m_oColStatusName.Width = 150;
            // 
            // m_oColStatusValue
            // 
            this.m_oColStatusValue.Text = "Wert";
            this.m_oColStatusValue.Width = 180;
            // 
            // m_oImageCtrl
            // 
            this.m_oImageCtrl.Location = new System.Drawing.Point(8, 8);
            this.m_oImageCtrl.Name = "m_oImageCtrl";
            this.m_oImageCtrl.Size = new System.Drawing.Size(208, 184);
            this.m_oImageCtrl.TabIndex = 3;
            this.m_oImageCtrl.TabStop = false;
            // 
            // m_oPnlImage
            // 
            this.m_oPnlImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_oPnlImage.Controls.Add(this.m_oImageCtrl);
            this.m_oPnlImage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oPnlImage.Location = new System.Drawing.Point(0, 40);
            this.m_oPnlImage.Name = "m_oPnlImage";
            this.m_oPnlImage.Size = new System.Drawing.Size(408, 320);
            this.m_oPnlImage.TabIndex = 3;
            // 
            // m_oPnlVideoTitel
            // 
            this.m_oPnlVideoTitel.Controls.Add(this.m_oLblDeviceTitle);
            this.m_oPnlVideoTitel.Controls.Add(this.m_oLblVideoTitle);
            this.m_oPnlVideoTitel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlVideoTitel.Location = new System.Drawing.Point(0, 0);
            this.m_oPnlVideoTitel.Name = "m_oPnlVideoTitel";
            this.m_oPnlVideoTitel.Size = new System.Drawing.Size(656, 16);
            this.m_oPnlVideoTitel.TabIndex = 0;
            // 
            // m_oLblDeviceTitle
            // 
            this.m_oLblDeviceTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_oLblDeviceTitle.Location = new System.Drawing.Point(200, 0);
            this.m_oLblDeviceTitle.Name = "m_oLblDeviceTitle";
            this.m_oLblDeviceTitle.Size = new System.Drawing.Size(456, 16);
            this.m_oLblDeviceTitle.TabIndex = 1;
            this.m_oLblDeviceTitle.Text = "SBO..-M 1";
            this.m_oLblDeviceTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oLblVideoTitle
            // 
            this.m_oLblVideoTitle.Dock = System.Windows.Forms.DockStyle.Left;
            this.m_oLblVideoTitle.Location = new System.Drawing.Point(0, 0);
            this.m_oLblVideoTitle.Name = "m_oLblVideoTitle";
            this.m_oLblVideoTitle.Size = new System.Drawing.Size(200, 16);
            this.m_oLblVideoTitle.TabIndex = 0;
            this.m_oLblVideoTitle.Text = "Video:";
            this.m_oLblVideoTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oPnlPlayerToolbar
            // 
            this.m_oPnlPlayerToolbar.AutoScroll = true;
            this.m_oPnlPlayerToolbar.Controls.Add(this.m_oBtnShowDeviceProperties);
            this.m_oPnlPlayerToolbar.Controls.Add(this.m_oCmBImageProcess);
            this.m_oPnlPlayerToolbar.Controls.Add(this.m_oLblVideoDisplay);
            this.m_oPnlPlayerToolbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_oPnlPlayerToolbar.Location = new System.Drawing.Point(0, 16);
            this.m_oPnlPlayerToolbar.Name = "m_oPnlPlayerToolbar";
            this.m_oPnlPlayerToolbar.Size = new System.Drawing.Size(408, 24);
            this.m_oPnlPlayerToolbar.TabIndex = 2;
            // 
            // m_oCmBImageProcess
            // 
            this.m_oCmBImageProcess.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_oCmBImageProcess.Location = new System.Drawing.Point(88, 0);
            this.m_oCmBImageProcess.Name = "m_oCmBImageProcess";
            this.m_oCmBImageProcess.Size = new System.Drawing.Size(208, 21);
            this.m_oCmBImageProcess.TabIndex = 1;
            this.m_oCmBImageProcess.SelectedIndexChanged += new System.EventHandler(this.m_oCmBImageProcess_SelectedIndexChanged);
            // 
            // m_oLblVideoDisplay
            // 
            this.m_oLblVideoDisplay.Location = new System.Drawing.Point(0, 0);
            this.m_oLblVideoDisplay.Name = "m_oLblVideoDisplay";
            this.m_oLblVideoDisplay.Size = new System.Drawing.Size(88, 24);
            this.m_oLblVideoDisplay.TabIndex = 0;
            this.m_oLblVideoDisplay.Text = "Anzeige:";
            this.m_oLblVideoDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_oCntxtMenu
            // 
            this.m_oCntxtMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_oMnuItem_SaveImage});
            // 
            // m_oMnuItem_SaveImage
            // 
            this.m_oMnuItem_SaveImage.Index = 0;
            this.m_oMnuItem_SaveImage.Text = "Bild speichern";
            this.m_oMnuItem_SaveImage.Click += new System.EventHandler(this.m_oMnuItem_SaveImage_Click);
            // 
            // m_oBtnShowDeviceProperties
            // 
            this.m_oBtnShowDeviceProperties.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_oBtnShowDeviceProperties.Location = new System.Drawing.Point(312, 0);
            this.m_oBtnShowDeviceProperties.Name = "m_oBtnShowDeviceProperties";
            this.m_oBtnShowDeviceProperties.Size = new System.Drawing.Size(96, 24);
            this.m_oBtnShowDeviceProperties.TabIndex = 2;
            this.m_oBtnShowDeviceProperties.Text = "Einstellungen";
            this.m_oBtnShowDeviceProperties.Click += new System.EventHandler(this.m_oBtnShowDeviceProperties_Click);
            // 
            // Device_PlayerCtrl
            // 
            this.ContextMenu = this.m_oCntxtMenu;
            this.Controls.Add(this.m_oPnlImage);
            this.Controls.Add(this.m_oPnlPlayerToolbar);
            this.Controls.Add(this.m_oSplitter);
            this.Controls.Add(this.m_oPnlIOStatus);
            this.Controls.Add(this.m_oPnlVideoTitel);
            this.Name = "Device_PlayerCtrl";
            this.Size = new System.Drawing.Size(656, 360);
            this.VisibleChanged += new System.EventHandler(this.Device_PlayerCtrl_VisibleChanged);
            this.Load += new System.EventHandler(this.Device_PlayerCtrl_Load);
            this.SizeChanged += new System.EventHandler(this.Device_PlayerCtrl_SizeChanged);
            this.m_oPnlIOStatus.ResumeLayout(false);
            this.m_oPnlImage.ResumeLayout(false);
            this.m_oPnlVideoTitel.ResumeLayout(false);
            this.m_oPnlPlayerToolbar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Language Support

        /// <summary>
        /// Handler for the translation host's LanguageChanged event, attached in the constructor.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            // Plugins uebersetzen
            this.Translate();
        }

        /// <summary>
        /// Does nothing without a device. The 16 combo box entries must stay in the numeric order
        /// of the image process values, because the selected index and DisplayImage_Process are
        /// cast into each other here, in Load and in m_oCmBImageProcess_SelectedIndexChanged.
        /// </summary>
        protected void Translate()
        {
            if (Device != null)
            {
                m_oLblVideoTitle.Text = ((ITranslation_Provider)Device).Translate("Device_RecordCtrl.m_oLblVideoTitle", "Video (Aufnahme):");
                m_oLblVideoDisplay.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.Display", "Anzeige");
                m_oCmBImageProcess.Items.Clear();
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipNone", "Original"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipNone", "Drehen 90° "));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipNone", "Drehen 180°"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipNone", "Drehen 270°"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipY", "Spiegeln Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipX", "Spiegeln X"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.RotateNoneFlipXY", "Spiegeln X&Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipX", "Drehen 90° & spiegeln X"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipX", "Drehen 180° & spiegeln X"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipX", "Drehen 270° & spiegeln X"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipY", "Drehen 90° & spiegeln Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipY", "Drehen 180° & spiegeln Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipY", "Drehen 270° & spiegeln Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate90FlipXY", "Drehen 90° & spiegeln X&Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate180FlipXY", "Drehen 180° & spiegeln X&Y"));
                m_oCmBImageProcess.Items.Add(((ITranslation_Provider)Device).Translate("CommonTitle.ImageProcess.Rotate270FlipXY", "Drehen 270° & spiegeln X&Y"));
                if (Device.Record_SequenzDataList != null) m_oCmBImageProcess.SelectedIndex = (int)Device.Record_SequenzDataList.DisplayImage_Process; // the list's choice, which the image shows
                m_oBtnShowDeviceProperties.Text = ((ITranslation_Provider)Device).Translate("Device_RecordCtrl.m_oBtnShowDeviceProperties", "Einstellungen");
                m_oColHTitle.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.Variables", "Variablen");
                m_oColHValue.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.Value", "Wert");
                m_oColStatusName.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.Status", "Status");
                m_oColStatusValue.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.Value", "Wert");
                // The status list is cleared so that the next update rebuilds its rows with the
                // new titles; rows are only added while the list is shorter than four items.
                m_oLstVStatus.Items.Clear();
                m_strImageNumber = ((ITranslation_Provider)Device).Translate("CommonTitle.ImageNumber", "Bildnummer");
                m_strImageTime = ((ITranslation_Provider)Device).Translate("CommonTitle.ImageTime", "Bildzeit (absolut)");
                m_strImageTimeToTrigger = ((ITranslation_Provider)Device).Translate("CommonTitle.ImageTimeToTrigger", "Bildzeit (relativ zu Trigger)");
                m_strImageTimeToReference = ((ITranslation_Provider)Device).Translate("CommonTitle.ImageTimeToReference", "Bildzeit (relativ zu 0-Marke)");
                m_strImageMaxDuration = ((ITranslation_Provider)Device).Translate("CommonTitle.ImageMaxDuration", "Max. Aufnahmedauer");
                m_oLstVIOList.Items.Clear();
                m_strIO_E1 = ((ITranslation_Provider)Device).Translate("CommonTitle.IO_E1", "Eingang E1");
                m_strIO_E2 = ((ITranslation_Provider)Device).Translate("CommonTitle.IO_E2", "Eingang E2");
                m_oMnuItem_SaveImage.Text = ((ITranslation_Provider)Device).Translate("CommonTitle.SaveImage", "Bild speichern");
                // The forced redraw makes the following update treat a present frame as newly
                // loaded, and that is what refills the two cleared lists.
                m_bForceRedraw = true;
                DisplayUpdateControls();
            }
        }

        #endregion

       
        #region Minimale Implementierung von IDevice_BasicCtrl
        #region Events

        public event EventHandler SelectedIndexChanged;
        /// <summary>
        /// Forwards the tab page's event with the original sender to this control's own
        /// subscribers.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        public event EventHandler TabPageSelected;
        /// <summary>
        /// Selecting the tab forces the frame to be fetched and refitted again before the event is
        /// passed on.
        /// </summary>
        private void OnTabPageSelected(object sender, EventArgs e)
        {
            m_bForceGetImage = true;
            m_bForceRedraw = true;
            UpdateData(false);

            if (TabPageSelected != null) TabPageSelected(sender, e);
        }

        public event EventHandler TabPageDeSelected;
        /// <summary>
        /// Only forwards the event; deselecting the tab changes no display state.
        /// </summary>
        private void OnTabPageDeSelected(object sender, EventArgs e)
        {
            if (TabPageDeSelected != null) TabPageDeSelected(sender, e);
        }




        #endregion
        #region Context bezogene Member
        /// <summary>
        /// Both preference methods have empty bodies, so nothing is read or stored for
        /// strFamilyPath.
        /// </summary>
        public void LoadPreferences(string strFamilyPath)
        {
        }

        public void SavePreferences(string strFamilyPath)
        {
        }

        /// <summary>
        /// Refreshes the controls from the device, then notifies DisplayUpdate subscribers. The
        /// load, visibility, splitter, size, style and language handlers all end here.
        /// </summary>
        public void DisplayUpdateControls()
        {
            UpdateData(false);
            DisplayUpdate_Raise();
        }
        #endregion
        #region DisplayUpdate / UpdateData / DisplayUpdate_Raise

        public event EventHandler DisplayUpdate;

        public void DisplayUpdate_Raise()
        {
            // Raised with null EventArgs, so handlers must not dereference e.
            if (DisplayUpdate != null) DisplayUpdate(this, null);
        }

        protected delegate void UpdateDataInvoker(bool saveandvalidate);

        /// <summary>
        /// When called from another thread, it hands the work to the UI thread with a blocking
        /// Invoke, so the worker always runs on the thread that owns the controls.
        /// </summary>
        public virtual void UpdateData(bool saveandvalidate)
        {
            if (this.InvokeRequired)
            {
                UpdateDataInvoker oUpdateDataInvoker = new UpdateDataInvoker(UpdateData_Worker);
                this.Invoke(oUpdateDataInvoker, new object[] { saveandvalidate });
            }
            else UpdateData_Worker(saveandvalidate);
        }

        /// <summary>
        /// Only the false direction does work: it copies the device name into the title and replays
        /// the stored frame time and reference time through OnDisplayRecordData.
        /// </summary>
        protected void UpdateData_Worker(bool saveandvalidate)
        {
            if (saveandvalidate)
            {
                // TransferToProperties
            }
            else
            {
                // TransferFromProperties
                if (m_oDevice != null) m_oLblDeviceTitle.Text = m_oDevice.DeviceName;

                OnDisplayRecordData(this, new DisplayDataEventArgs(m_oCurrentTime, m_oReferenceTime));
            }
        }
        #endregion


        /// <summary>
        /// Value 1 shows only the title panel above the picture; any other value hides the title
        /// and shows toolbar, splitter and status panel. Every set redraws with the stored times.
        /// </summary>
        public int DisplayStyle
        {
            get { return m_iDisplay_Style; }
            set
            {
                m_iDisplay_Style = value;

                if (m_iDisplay_Style == 1)
                {
                    m_oPnlVideoTitel.Show();
                    m_oPnlPlayerToolbar.Hide();
                    m_oPnlIOStatus.Hide();
                    m_oSplitter.Hide();
                }
                else
                {
                    m_oPnlVideoTitel.Hide();
                    m_oPnlPlayerToolbar.Show();
                    m_oPnlIOStatus.Show();
                    m_oSplitter.Show();
                }

                OnDisplayRecordData(this, new DisplayDataEventArgs(m_oCurrentTime, m_oReferenceTime));
            }
        }

        /// <summary>
        /// The ratio callers can use to size this control; it needs a loaded frame and is only
        /// computed on the UI thread.
        /// </summary>
        public double DisplayPreferredAspectRatio
        {
            get
            {
                try
                {
                    // Called from another thread, the getter does not read control sizes and
                    // returns the fallback instead.
                    if (!this.InvokeRequired)
                    {
                        if (DisplayStyle == 0)
                        {
                            // Full layout: with the designer sizes (408 + 240) / (16 + 320) = 648
                            // / 336, about 1.93. The splitter's width is not counted.
                            if (m_oSequenzDataImage != null)
                                return (double)(m_oPnlImage.Width + m_oPnlIOStatus.Width) / (double)(m_oPnlVideoTitel.Height + m_oPnlImage.Height);
                        }
                        else
                        {
                            // Compact layout: frame width over frame height plus the title strip,
                            // so a 640x480 frame with a 16-pixel title gives 640 / 496, about
                            // 1.29.
                            if (m_oSequenzDataImage != null)
                                return (double)m_oSequenzDataImage.Width / (double)(m_oSequenzDataImage.Height + m_oPnlVideoTitel.Height);
                        }
                    }
                }
                catch (Exception e) { System.Diagnostics.Trace.WriteLine("DisplayPreferredAspectRatio exception: " + e.Message); }
                // Fallback when no frame is loaded, when called off the UI thread, or after a
                // caught exception.
                return 4.0 / 3.0;
            }
        }


        public bool IsUsed()
        {
            // Always reports the control as in use.
            return true;
        }

        #region InterfaceFunction

        // Init/Concept : InterfaceFunction -> Don't delete
        public object InterfaceFunction(int iFunctionIndex, object oFunctionData)
        {
            // Returns null for every index and data value.
            return null;
        }
        #endregion


        //   Eigene Events und dazugehörende Methoden
        public event EventHandler Device_PlayerCtrl_EventHandler;

        public virtual void Device_PlayerCtrl_EventHandler_Raise(object sender, EventArgs e)
        {
            // Raises this control's own event only when someone has subscribed; the caller's
            // sender and arguments are passed on unchanged.
            if (Device_PlayerCtrl_EventHandler != null) Device_PlayerCtrl_EventHandler(sender, e);
        }

        #region Eventhandler

        /// <summary>
        /// Live data is ignored here; only recorded frames are shown, through OnDisplayRecordData.
        /// </summary>
        public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
        {
        }


        #endregion
        #endregion


        #region IDevice_PlayerCtrl Member



        /// <summary>
        /// Entry point for frame display from any thread. It drops the request while the control is
        /// hidden or e is null, stores the frame and reference times, and then runs
        /// UpdateRecordData on the UI thread.
        /// </summary>
        public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
        {
            if (!this.Visible) return;
            if (e == null) return;

            // TryEnter returns false instead of waiting, so a call that arrives while another is
            // in progress is dropped, times included.
            if (!Monitor.TryEnter(m_oUpdateRecordData_Locked)) return;
            try
            {
                m_oCurrentTime = e.FrameTime;
                m_oReferenceTime = e.ReferenceTime;
                // Invoke blocks this thread until UpdateRecordData has finished on the UI thread,
                // and the monitor stays held until then. Without a created handle, the display is
                // skipped but the new times stay stored for the next update.
                if (this.InvokeRequired)
                {
                    if (this.IsHandleCreated)
                    {
                        // The delegate is created once and reused for every later marshalled call.
                        if (m_oUpdateRecordData_Invoker == null) m_oUpdateRecordData_Invoker = new MethodInvoker(this.UpdateRecordData);
                        this.Invoke(m_oUpdateRecordData_Invoker);
                    }
                }
                else
                {
                    this.UpdateRecordData();
                }
            }
            finally { Monitor.Exit(m_oUpdateRecordData_Locked); }
        }

        /// <summary>
        /// The status row titles below are filled by Translate; until then they are empty.
        /// </summary>
        protected string m_strImageNumber = "";
        protected string m_strImageTime = "";
        protected string m_strImageTimeToTrigger = "";
        protected string m_strImageTimeToReference = "";
        protected string m_strImageMaxDuration = "";
        /// <summary>
        /// Frame time to show and the zero mark it is measured against. Both start at tick 0;
        /// OnDisplayRecordData replaces both, and Load sets only the current time.
        /// </summary>
        private DateTime m_oCurrentTime = new DateTime(0);
        private DateTime m_oReferenceTime = new DateTime(0);
        protected int m_iDisplay_Style = 0;
        /// <summary>
        /// Starts true so that the first update fetches the frame even if its counter equals
        /// m_lSequenzDataCounter.
        /// </summary>
        private bool m_bForceGetImage = true;
        /// <summary>
        /// Forces the picture to be refitted and the lists refreshed on the next update, even when
        /// the frame is unchanged.
        /// </summary>
        private bool m_bForceRedraw = false;
        /// <summary>
        /// Last frame taken from the sequence data; DisplayPreferredAspectRatio reads it too.
        /// </summary>
        private System.Drawing.Image m_oSequenzDataImage = null;
        /// <summary>
        /// Set to -1 whenever no sequence data exists for the current time.
        /// </summary>
        protected long m_lSequenzDataCounter = -1;
        protected string m_strIO_E1 = "";
        protected string m_strIO_E2 = "";
        /// <summary>
        /// Set and cleared under lock(this) so that UpdateRecordData does not run again while it is
        /// still running. The monitor in OnDisplayRecordData can be re-entered on the same thread,
        /// so a nested call on the UI thread is stopped only by this flag.
        /// </summary>
        protected bool bShowData_Locked = false;
        protected object m_oUpdateRecordData_Locked = new object();
        private MethodInvoker m_oUpdateRecordData_Invoker = null;
        /// <summary>
        /// Index of the chosen image process, copied from the combo box and, on Load, from the
        /// sequence list.
        /// </summary>
        private int m_iImageProcess = 0;

        /// <summary>
        /// Looks up the sequence entry for m_oCurrentTime. It refits and replaces the picture when
        /// needed, writes the four status rows and the I/O rows only where their text changed, and
        /// repaints at once just the controls that changed.
        /// </summary>
        protected void UpdateRecordData()
        {
            bool bResetData = false;
            bool bUpdate_ImageData = false;
            bool bUpdate_IOList = false;

            lock (this)
            {
                // Returning here, before the flag is set, leaves nothing to undo.
                if (!this.Visible || bShowData_Locked) return;

                bShowData_Locked = true;
            }

            this.SuspendLayout();
            try
            {
                ISequenzDataList oSequenzDataList = m_oDevice.Record_SequenzDataList;
                if (oSequenzDataList != null)
                {
                    // Any result that is not a Device_SequenzData is treated the same as no data.
                    Device_SequenzData oSequenzData = oSequenzDataList.GetSequenzData(m_oCurrentTime) as Device_SequenzData;
                    if (oSequenzData != null)
                    {
                        if (!oSequenzData.IsDisposed())
                        {
                            // Image
                            bool isImage_NewLoaded = false;
                            // A new frame is taken only when the counter changed or a reload was
                            // forced.
                            if (oSequenzData.Counter != m_lSequenzDataCounter || m_bForceGetImage)
                            {
                                m_bForceGetImage = false;
                                m_lSequenzDataCounter = oSequenzData.Counter;
                                m_oSequenzDataImage = oSequenzData.Image;
                                isImage_NewLoaded = true;
                            }

                            // Refitting runs for a newly loaded frame or a forced redraw. Setting
                            // isImage_NewLoaded here makes a forced redraw also refresh the status
                            // and I/O lists below.
                            if (m_oSequenzDataImage != null && (isImage_NewLoaded || m_bForceRedraw))
                            {
                                isImage_NewLoaded = true;
                                m_bForceRedraw = false;
                                bool bNewImage = false;

                                // The box is resized when it has no image, when the frame size
                                // changed, when it overflows the panel, or when it is smaller than
                                // the panel on both axes, which means it touches no panel edge.
                                if (m_oImageCtrl.Image == null)
                                    bNewImage = true;
                                else if (m_oImageCtrl.Image.Width != m_oSequenzDataImage.Width || m_oImageCtrl.Image.Height != m_oSequenzDataImage.Height)
                                    bNewImage = true;
                                else if (m_oImageCtrl.Width > m_oPnlImage.Width || m_oImageCtrl.Height > m_oPnlImage.Height)
                                    bNewImage = true;
                                else if (m_oImageCtrl.Width < m_oPnlImage.Width && m_oImageCtrl.Height < m_oPnlImage.Height)
                                    bNewImage = true;

                                if (bNewImage)
                                {
                                    m_oImageCtrl.Image = null;
                                    if (m_oImageCtrl.Left != 0) m_oImageCtrl.Left = 0;
                                    if (m_oImageCtrl.Top != 0) m_oImageCtrl.Top = 0;
                                    // Fits by the tighter side. For example, a 640x480 frame
                                    // (1.333) in a 408x320 panel (1.275) gets width 408 and height
                                    // 408 / 1.333 = 306; in a 408x280 panel (1.457) it gets height
                                    // 280 and width 373.
                                    double dAspectRatio = (double)m_oSequenzDataImage.Width / (double)m_oSequenzDataImage.Height;
                                    double dPanelRatio = (double)m_oPnlImage.Width / (double)m_oPnlImage.Height;
                                    if (dAspectRatio >= dPanelRatio)
                                    {
                                        m_oImageCtrl.Width = m_oPnlImage.Width;
                                        m_oImageCtrl.Height = (int)(m_oImageCtrl.Width / dAspectRatio);
                                    }
                                    else
                                    {
                                        m_oImageCtrl.Height = m_oPnlImage.Height;
                                        m_oImageCtrl.Width = (int)(m_oImageCtrl.Height * dAspectRatio);
                                    }
                                }

                                // The image being replaced is disposed. The check skips that when
                                // the same object is assigned again.
                                Image oOldImage = m_oImageCtrl.Image;
                                m_oImageCtrl.Image = m_oSequenzDataImage;
                                if (m_oImageCtrl.Image != oOldImage && oOldImage != null)
                                {
                                    oOldImage.Dispose();
                                    oOldImage = null;
                                }
                            }

                            // Without a frame the picture box shows nothing rather than an older
                            // frame.
                            if (m_oSequenzDataImage == null) m_oImageCtrl.Image = null;

                            // i is the row count before this update. Each of the four rows is
                            // appended only while the list is shorter than that row's position, so
                            // a cleared list gets rows 0 to 3 in order.
                            int i = m_oLstVStatus.Items.Count;
                            if (isImage_NewLoaded)
                            {
                                string oStr = "";


                                m_oLstVStatus.SuspendLayout();

                                oStr = oSequenzData.Counter.ToString();
                                if (i < 1)
                                {
                                    m_oLstVStatus.Items.Add(new ListViewItem(m_strImageNumber));
                                    m_oLstVStatus.Items[0].SubItems.Add(oStr);
                                    bUpdate_ImageData = true;
                                }
                                else
                                {
                                    // Only changed texts are written; bUpdate_ImageData records
                                    // that the list needs an immediate repaint.
                                    if (m_oLstVStatus.Items[0].SubItems[1].Text != oStr)
                                    {
                                        m_oLstVStatus.Items[0].SubItems[1].Text = oStr;
                                        bUpdate_ImageData = true;
                                    }
                                }

                                // Absolute frame time, with six fractional digits added by
                                // FormatDateTime.
                                oStr = FormatDateTime(oSequenzData.Time);
                                if (i < 2)
                                {
                                    m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTime));
                                    m_oLstVStatus.Items[1].SubItems.Add(oStr);
                                    bUpdate_ImageData = true;
                                }
                                else
                                {
                                    if (m_oLstVStatus.Items[1].SubItems[1].Text != oStr)
                                    {
                                        m_oLstVStatus.Items[1].SubItems[1].Text = oStr;
                                        bUpdate_ImageData = true;
                                    }
                                }


                                // Time relative to the trigger, as kept by the sequence entry.
                                oStr = FormatTimeSpan(oSequenzData.TimeSpan_TimeToTrigger);
                                if (i < 3)
                                {
                                    m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTimeToTrigger));
                                    m_oLstVStatus.Items[2].SubItems.Add(oStr);
                                    bUpdate_ImageData = true;
                                }
                                else
                                {
                                    if (m_oLstVStatus.Items[2].SubItems[1].Text != oStr)
                                    {
                                        m_oLstVStatus.Items[2].SubItems[1].Text = oStr;
                                        bUpdate_ImageData = true;
                                    }
                                }



                                // Frame time minus m_oReferenceTime. A frame 2.5 seconds after the
                                // mark shows 00:00:02.500000, after FormatTimeSpan drops the
                                // seventh digit.
                                oStr = FormatTimeSpan(oSequenzData.Time - m_oReferenceTime);
                                if (i < 4)
                                {
                                    m_oLstVStatus.Items.Add(new ListViewItem(m_strImageTimeToReference));
                                    m_oLstVStatus.Items[3].SubItems.Add(oStr);
                                    bUpdate_ImageData = true;
                                }
                                else
                                {
                                    if (m_oLstVStatus.Items[3].SubItems[1].Text != oStr)
                                    {
                                        m_oLstVStatus.Items[3].SubItems[1].Text = oStr;
                                        bUpdate_ImageData = true;
                                    }
                                }

                                m_oLstVStatus.ResumeLayout();


                                // IO List
                                ISequenzData_IOList oSequenzList = oSequenzData.IOList;
                                if (oSequenzList != null)
                                {
                                    // iPara is the number of entries in the frame's I/O list, and
                                    // k is the number of rows shown.
                                    int iPara = oSequenzList.Count;

                                    int k = m_oLstVIOList.Items.Count;
                                    // When the counts differ, the list is cleared and k is set to
                                    // 0, so every entry is appended again; with equal counts, rows
                                    // are updated in place.
                                    if (iPara != k)
                                    {
                                        m_oLstVIOList.Items.Clear();
                                        k = 0;
                                        bUpdate_IOList = true;
                                    }

                                    for (int j = 0; j < iPara; j++)
                                    {
                                        // Entries that are not ISequenzData_IOData are skipped,
                                        // which leaves a gap in the rows when counts are compared
                                        // on the next update.
                                        ISequenzData_IOData oSequenzIOData = oSequenzList[j] as ISequenzData_IOData;
                                        if (oSequenzIOData != null)
                                        {
                                            string oStrName = ((IDevice_Parameter_ID)oSequenzIOData).Name;
                                            string oStrValue = ((IDevice_Parameter)oSequenzIOData).Value.ToString();
                                            if (j >= k)
                                            {
                                                m_oLstVIOList.Items.Add(new ListViewItem(oStrName));

                                                // The state image follows the value's text: "0"
                                                // selects image 0, anything else image 2.
                                                if (oStrValue == "0") m_oLstVIOList.Items[j].StateImageIndex = 0;
                                                else m_oLstVIOList.Items[j].StateImageIndex = 2;

                                                m_oLstVIOList.Items[j].SubItems.Add(oStrValue);
                                                bUpdate_IOList = true;
                                            }
                                            else
                                            {
                                                if (oStrValue == "0") m_oLstVIOList.Items[j].StateImageIndex = 0;
                                                else m_oLstVIOList.Items[j].StateImageIndex = 2;

                                                // SubItems[0] is the row's own text, the name
                                                // column.
                                                if (m_oLstVIOList.Items[j].SubItems[0].Text != oStrName)
                                                {
                                                    m_oLstVIOList.Items[j].SubItems[0].Text = oStrName;
                                                    bUpdate_IOList = true;
                                                }
                                                if (m_oLstVIOList.Items[j].SubItems[1].Text != oStrValue)
                                                {
                                                    m_oLstVIOList.Items[j].SubItems[1].Text = oStrValue;
                                                    bUpdate_IOList = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (m_oLstVIOList.Items.Count > 0) { m_oLstVIOList.Items.Clear(); bUpdate_IOList = true; }
                            }
                            else
                            {
                                // The frame itself is unchanged, but the zero mark may have moved,
                                // so only the relative time row is refreshed, and only once all
                                // four rows exist.
                                string oStr = FormatTimeSpan(oSequenzData.Time - m_oReferenceTime);
                                if (i >= 4)
                                {
                                    if (m_oLstVStatus.Items[3].SubItems[1].Text != oStr)
                                    {
                                        m_oLstVStatus.Items[3].SubItems[1].Text = oStr;
                                        bUpdate_ImageData = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No sequence data at this time. Resetting the counter and forcing a fetch
                        // makes the next entry found load its image even if its counter matches
                        // the last one.
                        m_lSequenzDataCounter = -1;
                        m_bForceGetImage = true;
                        m_oImageCtrl.Image = null;
                        bResetData = true;
                        m_oLstVStatus.Items.Clear();
                        bUpdate_ImageData = true;
                        m_oLstVIOList.Items.Clear();
                        bUpdate_IOList = true;
                    }
                }
            }
            catch (Exception e) { System.Diagnostics.Trace.WriteLine("UpdateRecordData Exception: " + e.Message); }

            // Also reached after a caught exception, because the catch block does not rethrow, so
            // layout is always resumed.
            this.ResumeLayout();

            // Update repaints at once, so cleared or changed controls are redrawn before the
            // method returns.
            if (m_oImageCtrl != null && bResetData) m_oImageCtrl.Update();
            // The list views are only repainted in style 0, where they are visible.
            if (DisplayStyle == 0)
            {
                if (m_oLstVStatus != null && bUpdate_ImageData) m_oLstVStatus.Update();
                if (m_oLstVIOList != null && bUpdate_IOList) m_oLstVIOList.Update();
            }

            lock (this)
            {
                // Cleared on every path after the flag was set, so the next call can run again.
                bShowData_Locked = false;
            }
        }

        
        #endregion


        #region Device_PlayerCtrl_Load / Device_PlayerCtrl_VisibleChanged / OnSplitterMove

        /// <summary>
        /// Runs once the control is first shown. It takes the image process and the start time from
        /// the sequence list, attaches to the enclosing tab page and draws the first frame.
        /// </summary>
        private void Device_PlayerCtrl_Load(object sender, EventArgs e)
        {
            m_bForceRedraw = true;

            if (m_oDevice == null) return;
            Device_SequenzDataList SequenzDataList = m_oDevice.Device_Record_SequenzDataList;
            if (SequenzDataList != null)
            {
                m_iImageProcess = (int)SequenzDataList.DisplayImage_Process;
                // Assigning the index can raise m_oCmBImageProcess_SelectedIndexChanged, which
                // writes the same value back to the list.
                m_oCmBImageProcess.SelectedIndex = m_iImageProcess;
                // Starts at the time returned by GetMinTime, so the display does not begin at tick
                // 0.
                m_oCurrentTime = SequenzDataList.GetMinTime();
            }

            // Registrierung für SelectedIndexChanged + TabPage_Selected des TabPage's, sofern vorhanden
            Control oParent = this.Parent;
            // Same parent search as in Dispose; the three handlers attached here are detached
            // there.
            bool isFound = false;
            while ((oParent != null) && !isFound)
            {
                if (oParent is ITabPage_BasicCtrl) isFound = true;
                else oParent = oParent.Parent;
            }
            if (isFound)
            {
                ITabPage_BasicCtrl oTabPage = (ITabPage_BasicCtrl)oParent;
                oTabPage.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
                oTabPage.TabPageSelected += new EventHandler(this.OnTabPageSelected);
                oTabPage.TabPageDeSelected += new EventHandler(this.OnTabPageDeSelected);
            }

            DisplayUpdateControls();
        }

        private void Device_PlayerCtrl_VisibleChanged(object sender, EventArgs e)
        {
            // Only becoming visible triggers a redraw; hiding needs no work because updates return
            // early while hidden.
            if (this.Visible)
            {
                m_bForceRedraw = true;
                DisplayUpdateControls();
            }
        }

        private void m_oSplitter_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The splitter changes the image panel's width, so the picture must be refitted.
            m_bForceRedraw = true;
            DisplayUpdateControls();
        }

        private void Device_PlayerCtrl_SizeChanged(object sender, EventArgs e)
        {
            // A size change can make the picture box overflow the panel or leave it short on both
            // axes, which the redraw corrects.
            m_bForceRedraw = true;
            DisplayUpdateControls();
        }

        #endregion



        protected string FormatDateTime(DateTime oTime)
        {
            // The current culture's general format followed by a dot and six fractional second
            // digits, for example a time part ending in 12:34:56.123456.
            return oTime.ToString() + "." + oTime.ToString("ffffff");
        }

        protected string FormatTimeSpan(TimeSpan oTimeSpan)
        {
            // For example, 2.5 seconds gives "00:00:02.5000000" (16 characters), and removing the
            // last character leaves "00:00:02.500000". A string of at most 8 characters, such as
            // "00:00:02", is returned unchanged.
            string oStr = oTimeSpan.ToString();
            int i = oStr.Length;
            if (i > 8) oStr = oStr.Remove(i - 1, 1);
            return oStr;
        }




        private void m_oCmBImageProcess_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the index and writes it to the device's sequence list as eImageProcess.
            m_iImageProcess = m_oCmBImageProcess.SelectedIndex;

            if (m_oDevice != null) m_oDevice.Device_Record_SequenzDataList.DisplayImage_Process = (eImageProcess)m_iImageProcess;
        }

        /// <summary>
        /// Handler for the list's DisplayStyleChanged event, attached in the constructor. The frame
        /// is fetched again and refitted because its image may now differ.
        /// </summary>
        protected virtual void OnDisplayStyleChanged(object sender, EventArgs e)
        {
            m_bForceGetImage = true;
            m_bForceRedraw = true;
            DisplayUpdateControls();
        }


        /// <summary>
        /// Offers the frame at the current time for saving as a JPEG file. Any failure, including a
        /// write error, is only traced.
        /// </summary>
        private void m_oMnuItem_SaveImage_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_oDevice == null) return;
                ISequenzDataList oSequenzDataList = m_oDevice.Record_SequenzDataList;
                if (oSequenzDataList != null)
                {
                    Device_SequenzData oSequenzData = oSequenzDataList.GetSequenzData(m_oCurrentTime) as Device_SequenzData;
                    if (oSequenzData != null)
                    {
                        if (!oSequenzData.IsDisposed())
                        {
                            Bitmap oBMP = oSequenzData.Image;
                            if (oBMP != null)
                            {
                                // Suggested name: device name, frame time and counter, such as
                                // "Name 12:00:05 #42.jpg" before the replacements turn the colons
                                // into underscores.
                                string deviceTime = m_oDevice.DeviceName + " " + oSequenzData.Time + " #" + oSequenzData.Counter + ".jpg";
                                int i = 0;
                                for (; i < Path.GetInvalidPathChars().Length; i++)
                                    deviceTime = deviceTime.Replace(Path.GetInvalidPathChars()[i], '_');
                                i = 0;
                                for (; i < Path.GetInvalidFileNameChars().Length; i++)
                                    deviceTime = deviceTime.Replace(Path.GetInvalidFileNameChars()[i], '_');
                                // These characters are replaced in addition, so path separators
                                // and wildcards never reach the suggested name.
                                deviceTime = deviceTime.Replace(':', '_');
                                deviceTime = deviceTime.Replace('\\', '_');
                                deviceTime = deviceTime.Replace('/', '_');
                                deviceTime = deviceTime.Replace('*', '_');
                                deviceTime = deviceTime.Replace('?', '_');

                                SaveFileDialog oDlg = new SaveFileDialog();
                                oDlg.DefaultExt = "jpg";
                                oDlg.AddExtension = true;
                                // The filter text is translated and falls back to a JPEG filter.
                                oDlg.Filter = ((ITranslation_Provider)this.Device).Translate("FileFilter.JPEG", "Bild (*.jpg)|*.jpg");
                                oDlg.FilterIndex = 0;
                                oDlg.FileName = deviceTime;

                                // Cancelling the dialog leaves without saving.
                                if (oDlg.ShowDialog() != DialogResult.OK) return;
                                // Saves the sequence entry's Bitmap under the chosen name.
                                oBMP.Save(oDlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { System.Diagnostics.Trace.WriteLine("m_oMnuItem_SaveImage_Click: " + ex.Message); }
        }

        private void m_oBtnShowDeviceProperties_Click(object sender, EventArgs e)
        {
            if (m_oDevice != null)
            {
                // The properties dialog is modal and gets the same device as this control.
                Device_Property_Dlg oDialog = new Device_Property_Dlg(m_oDevice);
                oDialog.ShowDialog();
            }
        }






    }

}
