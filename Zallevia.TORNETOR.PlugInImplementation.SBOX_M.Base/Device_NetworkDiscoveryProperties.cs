/*
 * A modal form edits a network-search settings object in place, and that settings class holds the
 * address, port, TTL and search time, with serialization and cloning. The constructor stores the
 * device manager and the settings, builds the controls, registers help and then translates the
 * texts. Load turns the stored TTL into a list index and the stored milliseconds into whole
 * seconds. Only the OK handler writes back, mapping the index to a TTL and the seconds to
 * milliseconds. Cancel or closing otherwise leaves the passed object unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base {
	/// <summary>
	/// Summary description for NetworkDiscoveryProperties_Dlg.
	/// </summary>
	public class Device_NetworkDiscoveryProperties_Dlg : System.Windows.Forms.Form {
		
		#region Windows Form Designer generated code	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components=null;
		private System.Windows.Forms.Button				m_oBtnOKClose;
		private System.Windows.Forms.Button				m_oBtnCancel;
		private System.Windows.Forms.Label				m_oLblDeviceNetwork_Search_TTL;
		private System.Windows.Forms.Button				m_oBtnDefaultValues;
		private System.Windows.Forms.Label				m_oTbInfo;
		private System.Windows.Forms.Label				m_oLblDeviceNetwork_Search_Time;
		private System.Windows.Forms.ComboBox				m_oCoBDeviceNetwork_Search_TTL;
		private System.Windows.Forms.ComboBox				m_oCoBDeviceNetwork_Search_Time;
		
		/// <summary>
		/// The caller's own instance, not a copy: the OK handler writes its results straight into
		/// it.
		/// </summary>
		public Device_NetworkDiscoveryProperties		m_oDevice_NetworkDiscoveryProperties;
		/// <summary>
		/// Supplies the help registration, the translations and the plug-in module for this form.
		/// </summary>
		private DeviceManager						m_oDeviceManager;
		
		/// <summary>
		/// Both arguments are required, and each is checked before any control is created.
		/// Translate must follow InitializeComponent because it overwrites control texts and
		/// refills the TTL list.
		/// </summary>
		public Device_NetworkDiscoveryProperties_Dlg(DeviceManager oDeviceManager, Device_NetworkDiscoveryProperties oDevice_NetworkDiscoveryProperties) {
			if(oDeviceManager == null) {
				throw new System.ArgumentNullException("DeviceManager oDeviceManager", "Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			}
			m_oDeviceManager = oDeviceManager;
			
			if(oDevice_NetworkDiscoveryProperties == null) {
				throw new System.ArgumentNullException("Device_NetworkDiscoveryProperties oDevice_NetworkDiscoveryProperties", "Device_NetworkDiscoveryProperties_Dlg(): Contructor was called with null reference");
			}
			m_oDevice_NetworkDiscoveryProperties = oDevice_NetworkDiscoveryProperties;
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			m_oDeviceManager.AddHelpSupport(this);
			Translate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Help removal runs on every Dispose call, whether or not disposing is true. When the
			// manager is not of the checked help type, only a trace line is written.
			if((m_oDeviceManager as TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Host_V0102) != null) {
				((TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102.IHelp_Provider_V0102) m_oDeviceManager).RemoveHelpSupport(this);
			} else {
				System.Diagnostics.Trace.WriteLine("RemoveHelpSupport() failed in " + this.ToString());
			}
			
			// The designer container is released only on an explicit dispose, not from the
			// finalizer path.
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Device_NetworkDiscoveryProperties_Dlg));
			this.m_oBtnOKClose = new System.Windows.Forms.Button();
			this.m_oBtnCancel = new System.Windows.Forms.Button();
			this.m_oLblDeviceNetwork_Search_TTL = new System.Windows.Forms.Label();
			this.m_oBtnDefaultValues = new System.Windows.Forms.Button();
			this.m_oTbInfo = new System.Windows.Forms.Label();
			this.m_oCoBDeviceNetwork_Search_TTL = new System.Windows.Forms.ComboBox();
			this.m_oLblDeviceNetwork_Search_Time = new System.Windows.Forms.Label();
			this.m_oCoBDeviceNetwork_Search_Time = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// m_oBtnOKClose
			// 
			this.m_oBtnOKClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_oBtnOKClose.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnOKClose.Location = new System.Drawing.Point(8, 216);
			this.m_oBtnOKClose.Name = "m_oBtnOKClose";
			this.m_oBtnOKClose.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnOKClose.TabIndex = 5;
			this.m_oBtnOKClose.Text = "OK";
			this.m_oBtnOKClose.Click += new System.EventHandler(this.m_oBtnOKClose_Click);
			// 
			// m_oBtnCancel
			// 
			this.m_oBtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_oBtnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.m_oBtnCancel.Location = new System.Drawing.Point(248, 216);
			this.m_oBtnCancel.Name = "m_oBtnCancel";
			this.m_oBtnCancel.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnCancel.TabIndex = 7;
			this.m_oBtnCancel.Text = "Abbrechen";
			// 
			// m_oLblDeviceNetwork_Search_TTL
			// 
			this.m_oLblDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(8, 136);
			this.m_oLblDeviceNetwork_Search_TTL.Name = "m_oLblDeviceNetwork_Search_TTL";
			this.m_oLblDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(152, 21);
			this.m_oLblDeviceNetwork_Search_TTL.TabIndex = 1;
			this.m_oLblDeviceNetwork_Search_TTL.Text = "Suchweite";
			this.m_oLblDeviceNetwork_Search_TTL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oBtnDefaultValues
			// 
			this.m_oBtnDefaultValues.Location = new System.Drawing.Point(128, 216);
			this.m_oBtnDefaultValues.Name = "m_oBtnDefaultValues";
			this.m_oBtnDefaultValues.Size = new System.Drawing.Size(112, 24);
			this.m_oBtnDefaultValues.TabIndex = 6;
			this.m_oBtnDefaultValues.Text = "Standardwert";
			this.m_oBtnDefaultValues.Click += new System.EventHandler(this.m_oBtnDefaultValues_Click);
			// 
			// m_oTbInfo
			// 
			this.m_oTbInfo.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_oTbInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_oTbInfo.Location = new System.Drawing.Point(0, 0);
			this.m_oTbInfo.Name = "m_oTbInfo";
			this.m_oTbInfo.Size = new System.Drawing.Size(367, 112);
			this.m_oTbInfo.TabIndex = 0;
			this.m_oTbInfo.Text = "Mit der Gerätesuche können alle mit der Software kompatiblen Geräte, die in ein Ethernet-Netzwerk eingebunden sind gefunden werden. Die Reichweite der Suche wird nur durch die Netzwerkkomponenten (z.B. Router, Firewalls etc.) sowie durch die hier einstellbare Suchweite begrenzt. Ob Ihre Netzwerkkomponenten für eine solche Suche geeignet sind erfahren Sie von Ihrem Netzwerkadministrator. Detaillierte Information finden Sie hierzu auch in der Bedienungsanleitung.";
			this.m_oTbInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oCoBDeviceNetwork_Search_TTL
			// 
			this.m_oCoBDeviceNetwork_Search_TTL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDeviceNetwork_Search_TTL.Items.AddRange(new object[] {
																				"Lokal (1 Router)",
																				"Nahbereich (2 Router)",
																				"Firmenweit",
																				"Landesweit",
																				"Weltweit"});
			this.m_oCoBDeviceNetwork_Search_TTL.Location = new System.Drawing.Point(184, 136);
			this.m_oCoBDeviceNetwork_Search_TTL.Name = "m_oCoBDeviceNetwork_Search_TTL";
			this.m_oCoBDeviceNetwork_Search_TTL.Size = new System.Drawing.Size(176, 21);
			this.m_oCoBDeviceNetwork_Search_TTL.TabIndex = 2;
			// 
			// m_oLblDeviceNetwork_Search_Time
			// 
			this.m_oLblDeviceNetwork_Search_Time.Location = new System.Drawing.Point(8, 176);
			this.m_oLblDeviceNetwork_Search_Time.Name = "m_oLblDeviceNetwork_Search_Time";
			this.m_oLblDeviceNetwork_Search_Time.Size = new System.Drawing.Size(152, 21);
			this.m_oLblDeviceNetwork_Search_Time.TabIndex = 3;
			this.m_oLblDeviceNetwork_Search_Time.Text = "Suchdauer (sec)";
			this.m_oLblDeviceNetwork_Search_Time.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_oCoBDeviceNetwork_Search_Time
			// 
			this.m_oCoBDeviceNetwork_Search_Time.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_oCoBDeviceNetwork_Search_Time.Items.AddRange(new object[] {
																				 "1",
																				 "2",
																				 "3",
																				 "4",
																				 "5",
																				 "6",
																				 "7",
																				 "8",
																				 "9",
																				 "10"});
			this.m_oCoBDeviceNetwork_Search_Time.Location = new System.Drawing.Point(184, 176);
			this.m_oCoBDeviceNetwork_Search_Time.Name = "m_oCoBDeviceNetwork_Search_Time";
			this.m_oCoBDeviceNetwork_Search_Time.Size = new System.Drawing.Size(176, 21);
			this.m_oCoBDeviceNetwork_Search_Time.TabIndex = 4;
			// 
			// Device_NetworkDiscoveryProperties_Dlg
			// 
			this.AcceptButton = this.m_oBtnOKClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_oBtnCancel;
			this.ClientSize = new System.Drawing.Size(367, 252);
			this.ControlBox = false;
			this.Controls.Add(this.m_oCoBDeviceNetwork_Search_TTL);
			this.Controls.Add(this.m_oTbInfo);
			this.Controls.Add(this.m_oBtnDefaultValues);
			this.Controls.Add(this.m_oBtnOKClose);
			this.Controls.Add(this.m_oBtnCancel);
			this.Controls.Add(this.m_oLblDeviceNetwork_Search_TTL);
			this.Controls.Add(this.m_oLblDeviceNetwork_Search_Time);
			this.Controls.Add(this.m_oCoBDeviceNetwork_Search_Time);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Device_NetworkDiscoveryProperties_Dlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Eigenschaften für Gerätesuche";
			this.Load += new System.EventHandler(this.Device_NetworkDiscoveryProperties_Dlg_Load);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		///		Handle on plugin module.
		/// </summary>
		public Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces.IDevicePlugInModule_SBOX_M PlugInModule {
			// The constructor guarantees a manager, so null here means the manager itself has no
			// plug-in module.
			get {
				if(m_oDeviceManager == null)
					return null;
				return m_oDeviceManager.PlugInModule;
			}
		}
		
		/// <summary>
		///		Translate using the IDevice object's method. The IDevice object will provide a reference to the
		///		localisation function.
		/// </summary>
		protected void Translate() {
			// Without a plug-in module, the German designer texts and items stay as they are. The
			// five TTL items are re-added in the designer's order, and the index-to-TTL switches
			// in Load and the OK handler depend on that order.
			if(PlugInModule != null) {
				this.Text									= PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.Title", "Eigenschaften für Gerätesuche");
				
				this.m_oLblDeviceNetwork_Search_TTL.Text 	= PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oLblDeviceNetwork_Search_TTL", "Suchweite");
				this.m_oTbInfo.Text						 	= PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oTbInfo", "Mit der Gerätesuche können alle mit der Software kompatiblen Geräte, die in ein Ethernet-Netzwerk eingebunden sind gefunden werden. Die Reichweite der Suche wird nur durch die Netzwerkkomponenten (z.B. Router, Firewalls etc.) sowie durch die hier einstellbare Suchweite begrenzt. Ob Ihre Netzwerkkomponenten für eine solche Suche geeignet sind erfahren Sie von Ihrem Netzwerkadministrator. Detaillierte Information finden Sie hierzu auch in der Bedienungsanleitung.");
				this.m_oLblDeviceNetwork_Search_Time.Text	= PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oLblDeviceNetwork_Search_Time", "Suchdauer (sec)");
				
				// Clearing drops any selection, but Translate runs in the constructor before Load,
				// so Load's selection is kept.
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Clear();
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item1", "Lokal (1 Router)"));
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item2", "Nahbereich (2 Router)"));
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item3", "Firmenweit"));
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item4", "Landesweit"));
				this.m_oCoBDeviceNetwork_Search_TTL.Items.Add(PlugInModule.Translate("Device_NetworkDiscoveryProperties_Dlg.m_oCoBDeviceNetwork_Search_TTL_Item5", "Weltweit"));
				
				this.m_oBtnDefaultValues.Text			= PlugInModule.Translate("DialogTitle.Default", "Standardwert");				
				this.m_oBtnOKClose.Text					= PlugInModule.Translate("DialogTitle.OK", "OK");				
				this.m_oBtnCancel.Text					= PlugInModule.Translate("DialogTitle.Cancel", "Abbrechen");				
			}
		}
		
		private void m_oBtnOKClose_Click(object sender, System.EventArgs e) {
			// SelectedIndex is -1 when nothing is selected, which falls to the default case and
			// gives TTL 1. For example, index 2 ("Firmenweit") gives 32 and index 4 gives 255.
			int ttlItem = this.m_oCoBDeviceNetwork_Search_TTL.SelectedIndex;
			int ttl = 1;
			switch(ttlItem) {
				case 0: ttl = 1;
						break;
				case 1: ttl = 2;
						break;
				case 2: ttl = 32;
						break;
				case 3: ttl = 64;
						break;
				case 4: ttl = 255;
						break;
				default: ttl = 1;
						 break;
			}
			
			// All five mapped values lie inside the setter's 1..255 range, so none are clamped.
			// The warning below appears only for 64 and 255.
			this.m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL  = ttl;
			if(this.m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL > 32) {
				// The device manager's Translate shows the German texts when there is no plug-in module.
				System.Windows.Forms.MessageBox.Show(m_oDeviceManager.Translate("Device_NetworkDiscoveryProperties_Dlg.SecurityWarning", "Achtung:\nSicherheitshinweis\nMit dieser Einstellung werden auch Geräte ausserhalb ihrer Firma/Organisation gefunden.")
					, m_oDeviceManager.Translate("DialogTitle.Warning", "Warnung")
					, System.Windows.Forms.MessageBoxButtons.OK
					, System.Windows.Forms.MessageBoxIcon.Warning);
			}
			// The list is DropDownList, so Text is one of "1".."10". For example, "3" becomes 3000
			// ms, which passes the setter's 500..60000 clamp unchanged. With no item selected, the
			// stored time is kept.
			if(m_oCoBDeviceNetwork_Search_Time.SelectedIndex >= 0) {
				m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time = (int) (1000 * Convert.ToDouble(m_oCoBDeviceNetwork_Search_Time.Text));
			}
		}

		/// <summary>
		/// The inverse of the OK mapping. A stored TTL outside the five values, such as 128, is
		/// shown as the first item, so pressing OK would then store 1.
		/// </summary>
		private void Device_NetworkDiscoveryProperties_Dlg_Load(object sender, System.EventArgs e) {
			int selectedItem = 0;
			switch(m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_TTL) {
				case 1: selectedItem = 0;
					break;
				case 2: selectedItem = 1;
					break;
				case 32: selectedItem = 2;
					break;
				case 64: selectedItem = 3;
					break;
				case 255: selectedItem = 4;
					break;
				default: selectedItem = 0;
					break;
			}
			
			this.m_oCoBDeviceNetwork_Search_TTL.SelectedIndex = selectedItem;
			string strSearchTime = "";
			// Whole seconds are shown. Math.Round rounds halves to even by default, so 2500 ms
			// shows as "2", and 500 ms gives "0". A text with no matching item, such as "0" or
			// "60", leaves no item selected, so the check in the OK handler keeps the stored time.
			double _searchTime = m_oDevice_NetworkDiscoveryProperties.DeviceNetwork_Search_Time / 1000.0;
			strSearchTime = ((int) Math.Round(_searchTime)).ToString();
			this.m_oCoBDeviceNetwork_Search_Time.Text = strSearchTime;
		}

		/// <summary>
		/// Index 2 means TTL 32 and index 1 means "2" seconds, which is 2000 ms, matching the
		/// parameterless constructor. Only the lists change; nothing is stored until OK.
		/// </summary>
		private void m_oBtnDefaultValues_Click(object sender, System.EventArgs e) {
			this.m_oCoBDeviceNetwork_Search_TTL.SelectedIndex = 2;
			this.m_oCoBDeviceNetwork_Search_Time.SelectedIndex = 1;
		}
	}
	
	/// <summary>
	/// This class is used for configuring the SBOX2 network search
	/// </summary>
	[Serializable]
	public class Device_NetworkDiscoveryProperties : ISerializable, System.ICloneable {
		// For variable desciption see description of properties!
		private string m_strDeviceNetwork_Search_Address =  	"";
		/// <summary>
		/// The field initializers only matter for the deserialization constructor, because the
		/// public constructor overwrites them.
		/// </summary>
		private int    m_iDeviceNetwork_Search_Port =		0;
		private int    m_iDeviceNetwork_Search_TTL =		0;
		private int    m_iDeviceNetwork_Search_Time =		0;
		private object m_oTag =						null;

		/// <summary>
		/// Contructor to use the default values
		/// </summary>
		public Device_NetworkDiscoveryProperties() {
			// These defaults are the same values that Deserialize falls back to for missing
			// entries.
			m_strDeviceNetwork_Search_Address = "239.255.2.3";
			m_iDeviceNetwork_Search_Port = 10002;
			m_iDeviceNetwork_Search_TTL = 32;
			m_iDeviceNetwork_Search_Time = 2000;
			m_oTag = null;
		}

		/// <summary>
		///		Special constructor for deserialisation.
		/// </summary>
		protected Device_NetworkDiscoveryProperties(SerializationInfo oSerInfo, StreamingContext oStrmContext) {
			// This path does not run the public constructor. Fields start from their initializers,
			// and Tag always stays null because it is never serialized.
			this.Deserialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		///		Interface ISerializable to clone the objects state.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo oSerInfo, StreamingContext oStrmContext) {
			Serialize(oSerInfo, oStrmContext);
		}

		/// <summary>
		///		Read from deserialization stream.
		/// </summary>
		/// <returns>Returns true if everything went ok</returns>
		protected bool Deserialize(SerializationInfo oSerInfo, StreamingContext oStrmContext) {
			// Each entry is read on its own. A missing entry throws SerializationException, which
			// is traced and replaced by the default, and the method then returns false. The
			// constructor ignores that result.
			bool retVal = true;
			
			// Get the DeviceNetwork_Search_Address
			try {
				// Values are written to the fields directly, bypassing the clamping setters, so an
				// out-of-range stored TTL or time is kept unchanged.
				m_strDeviceNetwork_Search_Address = oSerInfo.GetString("DeviceNetwork_Search_Address");
			} catch(SerializationException e) {
				System.Diagnostics.Trace.WriteLine(e.ToString());
				m_strDeviceNetwork_Search_Address = "239.255.2.3";
				retVal = false;
			}
						
			// Get the DeviceNetwork_Search_Port
			try {
				m_iDeviceNetwork_Search_Port = oSerInfo.GetInt32("DeviceNetwork_Search_Port");
			} catch(SerializationException e) {
				System.Diagnostics.Trace.WriteLine(e.ToString());
				m_iDeviceNetwork_Search_Port = 10002;
				retVal = false;
			}

			// Get the DeviceNetwork_Search_TTL		
			try {
				m_iDeviceNetwork_Search_TTL = oSerInfo.GetInt32("DeviceNetwork_Search_TTL");
			} catch(SerializationException e) {
				System.Diagnostics.Trace.WriteLine(e.ToString());
				m_iDeviceNetwork_Search_TTL = 32;
				retVal = false;
			}

			// Get the DeviceNetwork_Search_Time
			try {
				m_iDeviceNetwork_Search_Time = oSerInfo.GetInt32("DeviceNetwork_Search_Time");
			} catch(SerializationException e) {
				System.Diagnostics.Trace.WriteLine(e.ToString());
				m_iDeviceNetwork_Search_Time = 2000;
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		///		Write to serialization stream.
		/// </summary>
		protected void Serialize(SerializationInfo oSerInfo, StreamingContext oStrmContext) {
			// The keys must match those read in Deserialize. Tag is not written.
			oSerInfo.AddValue("DeviceNetwork_Search_Address", this.m_strDeviceNetwork_Search_Address);
			oSerInfo.AddValue("DeviceNetwork_Search_Port", this.m_iDeviceNetwork_Search_Port);
			oSerInfo.AddValue("DeviceNetwork_Search_TTL", this.m_iDeviceNetwork_Search_TTL);
			oSerInfo.AddValue("DeviceNetwork_Search_Time", this.m_iDeviceNetwork_Search_Time);
		}

		#region properties

		/// <summary>
		/// Sets/Gets the IP Address of the search request (current a default)
		/// </summary>
		public string DeviceNetwork_Search_Address {
			get {
				return this.m_strDeviceNetwork_Search_Address;
			}
			set {
				this.m_strDeviceNetwork_Search_Address = value;
			}
		}

		/// <summary>
		/// Sets/Gets the UDP port (0-65535)(defaultvalue = 10002)
		/// </summary>
		public int DeviceNetwork_Search_Port {
			get {
				return this.m_iDeviceNetwork_Search_Port;
			}
			set {
				this.m_iDeviceNetwork_Search_Port = value;
			}
		}
		
		/// <summary>
		/// Sets the Timeout time to live, which is time how long answers will be sent to the pc. (1-255)(defaultvalue = 32)
		///	The following values are possible and are assigned to the red nodes:
		///	<ul>
		///		<li><b>1</b><br>Network nodes: router</li>
		///		<li><b>32</b><br>Network nodes: within company</li>
		///		<li><b>64</b><br>Network nodes: within country</li>
		///		<li><b>128</b><br>Network nodes: sensefull answer only on LAN</li>
		///		<li><b>255</b><br>Network nodes: internet</li>
		///	</ul>
		/// </summary>
		public int DeviceNetwork_Search_TTL {
			get {
				return this.m_iDeviceNetwork_Search_TTL;
			}
			set {
				// Out-of-range values are clamped rather than rejected: 0 becomes 1, and 300
				// becomes 255.
				if(value < 1)
					value = 1;
				if(value > 255)
					value = 255;
				this.m_iDeviceNetwork_Search_TTL = value;
			}
		}
		
		/// <summary>
		/// The search delay time (500-60000)(defaultvalue = 2000)
		/// </summary>
		public int DeviceNetwork_Search_Time {
			get {
				return this.m_iDeviceNetwork_Search_Time;
			}
			set {
				// For example, 100 becomes 500 and 90000 becomes 60000.
				if(value < 500)
					value = 500;
				if(value > 60000)
					value = 60000;
				this.m_iDeviceNetwork_Search_Time = value;
			}
		}
		
		/// <summary>
		/// Free usable object
		/// </summary>
		public object Tag {
			get {
				return this.m_oTag;
			}
			set {
				this.m_oTag = value;
			}
		}
			
		#endregion
		
		/// <summary>
		///		Implementation of ICloneable
		/// </summary>
		/// <returns></returns>
		public object Clone() {
			// The clone starts from the constructor defaults, and the four values are then copied
			// through the setters, which clamp them. Tag is not copied, so the clone's Tag is
			// null.
			Device_NetworkDiscoveryProperties retVal = new Device_NetworkDiscoveryProperties();
			retVal.DeviceNetwork_Search_Address = this.DeviceNetwork_Search_Address;
			retVal.DeviceNetwork_Search_Port	= this.DeviceNetwork_Search_Port;
			retVal.DeviceNetwork_Search_Time	= this.DeviceNetwork_Search_Time;
			retVal.DeviceNetwork_Search_TTL		= this.DeviceNetwork_Search_TTL;
			return retVal;
		}
	}
}
