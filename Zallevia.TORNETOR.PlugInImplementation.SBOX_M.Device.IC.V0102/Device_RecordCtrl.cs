/*
 * Shows a single info label that points the user to the tab named after the device for record
 * settings, and answers the record-control interface with constant or empty members. The
 * constructor stores the device, builds the label, registers help support, subscribes to the
 * device's language-change event and then runs Translate. Translate calls DisplayUpdateControls,
 * which calls UpdateData(false); that call is marshalled to the UI thread, rebuilds the label text
 * from the device, and then raises DisplayUpdate. Dispose(true) undoes the help registration and
 * the event subscription and clears the device reference, so later updates leave the label
 * unchanged.
 */
#pragma warning disable 1591
using System;
using System.Diagnostics;
using System.Windows.Forms;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102
{
	/// <summary>
	/// GUI Eingabe der Inspection Controller Einstellungen
	/// </summary>
	public partial class Device_RecordCtrl : System.Windows.Forms.UserControl, IDevice_RecordCtrl
    {
        #region Properties
        public IDevice Device { get { return m_oDevice; } }
        #endregion
        #region Attributes
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// IC Device Ref
		/// </summary>
		protected Device_Device m_oDevice = null;
		/// <summary>
		/// Display Style
		/// </summary>
		protected int m_iDisplay_Style = 0;
		#endregion
		#region Methods
		#region Constructor/Destructor/Dispose
		/// <summary>
		/// UserControl - Constructor
		/// </summary>
		public Device_RecordCtrl(Device_Device oDevice)
		{
            // The check comes first because every later step in the constructor dereferences the
            // device.
            if (oDevice == null)	throw new System.ArgumentNullException("Device oDevice", "Device_RecordCtrl(): Contructor was called with null reference");
			m_oDevice		= oDevice;

			// This must run before Translate, since UpdateData_Worker writes m_oLblInfo.Text and
			// the label only exists after InitializeComponent.
			InitializeComponent();

			((IHelp_Provider)Device).AddHelpSupport(this);	
			// The subscription lets the translation host reach this control until Dispose(true)
			// removes it.
			m_oDevice.Translation_Host.LanguageChanged += new System.EventHandler(this.OnLanguageChanged);

			Translate();
		}

		/// <summary>
		/// UserControl -  Destructor
		/// </summary>
		~Device_RecordCtrl()
		{
			// With false, Dispose only clears m_oDevice and calls the base class, so help and
			// event cleanup happen only through an explicit Dispose.
			Dispose(false);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Registration went through IHelp_Provider, but removal needs the IHelp_Host_V0102
                // interface; a device without it only gets a trace line.
                if (Device is IHelp_Host_V0102 oHelp_Host_V0102) oHelp_Host_V0102.RemoveHelpSupport(this);
                else Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
            }

            // A fresh delegate instance can unsubscribe because delegates compare equal by target
            // and method.
            if (disposing && m_oDevice != null)
            {
                if (m_oDevice.Translation_Host != null)
                    m_oDevice.Translation_Host.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);
            }
            // The reference is cleared on both the dispose and the finalizer path, so Device
            // returns null afterwards and UpdateData_Worker skips the label.
            m_oDevice = null;

            if (disposing)
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose( disposing );
        }
		#endregion
		#region Events
        #region SelectedIndexChanged
		public event System.EventHandler SelectedIndexChanged;
        public virtual void SelectedIndexChanged_Raise(Object sender, EventArgs e) 
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(sender, e);
		}
        #endregion
        #region TabPageSelected
		public event System.EventHandler TabPageSelected;
        public virtual void TabPageSelected_Raise(Object sender, EventArgs e) 
		{
			if (TabPageSelected != null)
				TabPageSelected(sender, e);
		}
        #endregion
        #region TabPageDeSelected
		public event System.EventHandler TabPageDeSelected;
        public virtual void TabPageDeSelected_Raise(Object sender, EventArgs e) 
		{
			if (TabPageDeSelected != null)
				TabPageDeSelected(sender, e);
		}
		#endregion
		#endregion
		#region IClassIO
        #region LoadPreferences
        /// <summary>
        /// Loads the configuration of the page.
        /// </summary>
        /// <param name="strFamilyPath">Family path</param>
        public void LoadPreferences(string strFamilyPath)
        {
        }
        #endregion LoadPreferences
        #region SavePreferences
        /// <summary>
        /// Saves the configuration of the page.
        /// </summary>
        /// <param name="strFamilyPath">Family path</param>
        public void SavePreferences(string strFamilyPath)
        {
        }
        #endregion SavePreferences
        #endregion
        #region IDevice_RecordCtrl
        #region DisplayUpdateControls
        /// <summary>
        /// Refreshes the label from the device first and only then tells DisplayUpdate subscribers.
        /// </summary>
        public void DisplayUpdateControls()
        {
            this.UpdateData(false);
            DisplayUpdate_Raise();
        }
        #endregion DisplayUpdateControls
        #region DisplayUpdate
        public event System.EventHandler DisplayUpdate;
        /// <summary>
        /// Subscribers receive this control as sender and null instead of EventArgs.
        /// </summary>
        public void DisplayUpdate_Raise() 
        {
		    if (DisplayUpdate != null)
			    DisplayUpdate(this, null);
        }
        #endregion DisplayUpdate
        #region DisplayStyle
        public int DisplayStyle
        {
            get { return m_iDisplay_Style; }
            set { m_iDisplay_Style = value; }
        }
        #endregion DisplayStyle
        #region DisplayPreferredAspectRatio
        public double DisplayPreferredAspectRatio
        {
            // A constant 4:3 ratio, about 1.333, whatever the control's size.
            get { return 4.0 / 3.0; }
        }
        #endregion DisplayPreferredAspectRatio
        #region Override IDevice_RecordCtrl
        public bool IsUsed()
        {
            return true;
        }
        #endregion Override IDevice_RecordCtrl
        #region Override IDevice_BasicCtrl
        /// <summary>
        /// Invoke blocks until the worker has run on the UI thread, so the label is updated when
        /// this returns.
        /// </summary>
        public virtual void UpdateData(Boolean saveandvalidate)
        {
            if (this.InvokeRequired)
            {
                UpdateDataInvoker ivk = new UpdateDataInvoker(UpdateData_Worker);
                this.Invoke(ivk, new object[] { saveandvalidate });
            }
            else UpdateData_Worker(saveandvalidate);

        }
        #endregion Override IDevice_BasicCtrl

        #region Threading
        protected delegate void UpdateDataInvoker(bool saveandvalidate);
        /// <summary>
        /// A true argument saves or validates nothing here; false rebuilds the label. Update then
        /// repaints any invalidated area at once.
        /// </summary>
        protected void UpdateData_Worker(bool saveandvalidate)
        {
            if (saveandvalidate)
            {
            }
            else
            {
                if (m_oDevice != null)
                {
                    // The translation key comes with a German fallback text, and {0} takes the
                    // device name; for a device named "Cam1" the label ends with "siehe Register
                    // 'Cam1' ".
                    string strText = string.Format(m_oDevice.Translate("Device_RecordCtrl.m_oLblInfo", "Einstellungen der Aufnahmesteuerung ('Record Function') siehe Register '{0}' "), m_oDevice.DeviceName);
                    m_oLblInfo.Text = strText;
                }
            }
            this.Update();
        }
        #endregion Threading
        #endregion IDevice_RecordCtrl
        #region IFunctionList

        /// <summary>
        /// Returns null for every function index and argument.
        /// </summary>
        public object InterfaceFunction(int iFunctionIndex, object oFunctionData)
        {
            return null;
        }
        #endregion
        #region IDevice_RecordCtrl_EventHandler
        public event System.EventHandler Device_RecordCtrl_EventHandler;
        public virtual void Device_RecordCtrl_EventHandler_Raise(Object sender, EventArgs e)
        {
            if (Device_RecordCtrl_EventHandler != null)
                Device_RecordCtrl_EventHandler(sender, e);
        }
        #endregion IDevice_RecordCtrl_EventHandler
        #region OnDisplayRecordData
        public void OnDisplayRecordData(object sender, DisplayDataEventArgs e)
        {

        }
        #endregion
        #region OnDisplayLiveData
        public void OnDisplayLiveData(object sender, DisplayDataEventArgs e)
        {

        }
        #endregion
        #region Language
        /// <summary>
        /// A language switch goes through Translate to DisplayUpdateControls, so the label is
        /// rebuilt in the new language.
        /// </summary>
        public virtual void OnLanguageChanged(object sender, EventArgs e)
		{
			Translate();
		}
        protected void Translate()
		{
			DisplayUpdateControls();
		}

        #endregion Language
		#endregion
	}
}
#pragma warning restore 1591
