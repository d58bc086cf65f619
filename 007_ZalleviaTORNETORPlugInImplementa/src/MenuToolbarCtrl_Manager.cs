using System;
using System.Collections.Generic;
using System.Drawing;

using System.Windows.Forms;

using Zallevia.TORNETOR.Interfaces.Gui;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
	/// <summary>
	/// Owns the plugin's toolbar button, separator and menu items for going online and offline and
	/// for options. Call InitializeMenuToolbarCtrl_Manager before SetPluginActivationState or
	/// UpdateControls, because both use the frame menu, the toolbar and the commands created there.
	/// </summary>
	public class MenuToolbarCtrl_Manager
	{
		#region MenuController
		// -------------------------------------------------------------------------
		// MenuController fields
		// -------------------------------------------------------------------------
        // members referencing the plugin module
		PlugInModule_SBOX_M					m_oPlugInModule = null;												// reference to the main module
		
        // members referencing the menu
        Zallevia.TORNETOR.Interfaces.Gui.IMenuCommand	m_oFrameMenu = null;													// reference to the menu of the main frame

        // members referencing the toolbar
        Zallevia.TORNETOR.Interfaces.Gui.IToolControl m_oFrameToolbar = null;												// reference to the toolbar of the main frame
        ImageList m_ilOnline;
        private IButtonCommand m_bcOnline;
        private ISeperatorCommand m_scSeperator;

        // members referencing the commands
        private Zallevia.TORNETOR.Interfaces.Gui.IMenuCommand m_mcOnline;
        private Zallevia.TORNETOR.Interfaces.Gui.IMenuCommand m_mcPlugInOptions;

		// members to update the display
		protected bool			m_bEnableDisplayUpdate = true;
		// -------------------------------------------------------------------------
		// MenuController constructors
		// -------------------------------------------------------------------------
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPlugInModule">Parent Module</param>
		/// <exception cref="ArgumentNullException">Construction exception</exception>
		public MenuToolbarCtrl_Manager(PlugInModule_SBOX_M oPlugInModule) : base()
		{
			if(oPlugInModule == null)	throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "MenuToolbarCtrl_Manager(): Contructor was called with null reference");
			
			m_oPlugInModule				=	oPlugInModule;
			
			// Subscribed for the lifetime of this object. Translate runs right away, but before
			// initialization the commands are still null, so it only reaches UpdateControls, which
			// returns early.
			m_oPlugInModule.LanguageChanged	+= new EventHandler(OnLanguageChanged);
			Translate();
		}
		// -------------------------------------------------------------------------
		/// <summary>
		/// Destructor
		/// </summary>
		~MenuToolbarCtrl_Manager()
		{
			// A new delegate for the same instance and method compares equal, so this removes the
			// handler added in the constructor.
			if(m_oPlugInModule != null)	m_oPlugInModule.LanguageChanged	-= new EventHandler(OnLanguageChanged);
			
			m_oPlugInModule = null;
		}
		// -------------------------------------------------------------------------
		// MenuController properties
		// -------------------------------------------------------------------------
		public PlugInModule_SBOX_M			PlugInModule						{get{return m_oPlugInModule;					}}
		// -------------------------------------------------------------------------
		// MenuController methods
		// -------------------------------------------------------------------------

        public void InitializeMenuToolbarCtrl_Manager(Zallevia.TORNETOR.Interfaces.Gui.IMenuCommand oFrameMenu, Zallevia.TORNETOR.Interfaces.Gui.IToolControl oFrameToolbar)
		{
			// Set the members of the class
            m_oFrameMenu = oFrameMenu;
            m_oFrameToolbar = oFrameToolbar;

            // Load Images 
	        m_ilOnline = new System.Windows.Forms.ImageList();
            // Both bitmaps are scaled to 48x16. Index 0 is the offline image and index 1 the
            // online image, and UpdateControls relies on that order.
            m_ilOnline.ImageSize = new System.Drawing.Size(48, 16);
            m_ilOnline.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.online_0.bmp")));
			m_ilOnline.Images.Add(Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.online_1.bmp")));
			// White pixels in the bitmaps are drawn transparent.
			m_ilOnline.TransparentColor = Color.White;

            // Commands creation
			m_scSeperator = m_oFrameToolbar.CreateSeperatorCommand();

			// The button starts with the offline image and no text, and both the button and the
			// menu item share OnOnlineButton. The tooltip and menu text are replaced on every
			// UpdateControls.
			m_bcOnline = m_oFrameToolbar.CreateButtonCommand(((Image)m_ilOnline.Images[0]), "", null, new EventHandler(OnOnlineButton)); 
			m_bcOnline.ButtonStyle = ButtonStyle.AlwaysHighlightImage;              
            m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");              // "Connect to the network"

            m_mcOnline = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden"), new EventHandler(OnOnlineButton));
            m_mcPlugInOptions = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions", "Optionen"), new EventHandler(OnPlugInOptions));



		}
		// -------------------------------------------------------------------------
		/// <summary>
		/// Delete all Commands
		/// </summary>
		public void DeleteMenuToolbarControls()
		{
			// remove the commands of the TORNETOR
			SetPluginActivationState(false);

			// The commands are nulled only after SetPluginActivationState(false) has removed them
			// from the frame. Clearing them first would pass null to Contains and Remove, and the
			// originals would stay in the frame.
			m_scSeperator = null;
			m_bcOnline = null;

			m_mcOnline = null;
			m_mcPlugInOptions = null;
		}
		// -------------------------------------------------------------------------
        public void SetPluginActivationState(bool bActivate)
		{
			// Insert or remove the commands in the menu and the toolbar of the TORNETOR
			if(bActivate)
			{
				// insert the command to the toolbar if necessary
                if (!(m_oFrameToolbar.Commands.Contains(
                    m_scSeperator
                    )))
					m_oFrameToolbar.Commands.Add(
                        m_scSeperator
                        );
                // Each Contains check makes activation idempotent, so calling this twice never
                // adds a command twice. Commands are added in the order separator, button, then
                // menu items.
                if (!(m_oFrameToolbar.Commands.Contains(
                    m_bcOnline
                    )))
					m_oFrameToolbar.Commands.Add(
                        m_bcOnline
                        );

                // add the command to the menu if necessary
                if (!(m_oFrameMenu.MenuCommands.Contains(
                    m_mcOnline
                    )))
					m_oFrameMenu.MenuCommands.Add(
                        m_mcOnline
                        );
                if (!(m_oFrameMenu.MenuCommands.Contains(
                    m_mcPlugInOptions
                    )))
					m_oFrameMenu.MenuCommands.Add(
                        m_mcPlugInOptions
                        );
            }
			else
			{
                // Removal is also guarded, so deactivating when nothing is inserted does nothing.
                if ((m_oFrameToolbar.Commands.Contains(
                    m_scSeperator
                    )))
					m_oFrameToolbar.Commands.Remove(
                        m_scSeperator
                        );
				if((m_oFrameToolbar.Commands.Contains(
                    m_bcOnline
                    )))
					m_oFrameToolbar.Commands.Remove(
                        m_bcOnline
                        );

                // remove the command from the menu
                if ((m_oFrameMenu.MenuCommands.Contains(
                    m_mcOnline
                    )))
					m_oFrameMenu.MenuCommands.Remove(
                        m_mcOnline
                        );
                if ((m_oFrameMenu.MenuCommands.Contains(
                    m_mcPlugInOptions
                    )))
					m_oFrameMenu.MenuCommands.Remove(
                        m_mcPlugInOptions
                        );
            }
		}
		/// <summary>
		/// Event handler called when the menu language changed
		/// </summary>
		/// <param name="sender">Callers object reference</param>
		/// <param name="e">Event arguments</param>
		public virtual void OnLanguageChanged(Object sender, EventArgs e)
		{
			Translate();
		}
		// -------------------------------------------------------------------------
		/// <summary>
		///  Translides all strings based on the actual language
		/// </summary>
		protected void Translate()
		{
			if(PlugInModule != null)
			{

				// Only the options text is translated here. The online texts depend on the network
				// state, so UpdateControls sets them.
				if(m_mcPlugInOptions != null)	m_mcPlugInOptions.Text			= PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions",		"Benutzereinstellungen zurücksetzen");		// "Reset user settings"

				UpdateControls();
			}
		}
		// -------------------------------------------------------------------------
		// MenuController methods for updating the display
		// -------------------------------------------------------------------------

		/// <summary>
		/// Gets whether the display is updated
		/// </summary>
		public bool	EnableDisplayUpdate
		{
			get
			{
				return m_bEnableDisplayUpdate;
			}
		}
		// -------------------------------------------------------------------------
		/// <summary>
		/// Enables or disables update of the display
		/// </summary>
		public void SetEnableDisplayUpdate(bool bEnable)
		{
			m_bEnableDisplayUpdate = bEnable;
		}
		// -------------------------------------------------------------------------
		/// <summary>
		/// Updates the Commands according to the actual settings in the Plugin
		/// </summary>
		public void UpdateControls()
		{
            // Returns early until InitializeMenuToolbarCtrl_Manager has created the commands, for
            // example during the constructor's Translate call.
            if (m_oPlugInModule == null || m_bcOnline == null || m_mcOnline == null) return;

			// Dont update the display if updating is disabled
			if(m_bEnableDisplayUpdate == false)	return;

			// Reads the module's NetworkState, while OnOnlineButton reads
			// ActiveDeviceManager.NetworkState. A state value outside these three cases leaves the
			// controls unchanged but still raises DisplayUpdate.
			switch (m_oPlugInModule.NetworkState)
			{
                case eDeviceManager_NetworkState.ACTIVE:
                    // The count check means a missing bitmap leaves the button without an image
                    // instead of throwing.
                    if (m_ilOnline.Images.Count >= 2)
						m_bcOnline.Image = (Image)m_ilOnline.Images[1];
                    else
					    m_bcOnline.Image = null;
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");		// "Disconnect from the network"
					m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");		// "Disconnect from the network"
					m_bcOnline.Enabled = true;
					m_mcOnline.Enabled = true;
					// Pushed shows the connected state. UNREADY does not set it, so it keeps its
					// last value.
					m_bcOnline.Pushed = true;
					break;
				case eDeviceManager_NetworkState.INACTIVE:
                    if (m_ilOnline.Images.Count >= 1)
						m_bcOnline.Image = (Image)m_ilOnline.Images[0];
                    else
					    m_bcOnline.Image = null;
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");	// "Connect to the network"
					m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");	// "Connect to the network"
					m_bcOnline.Enabled = true;
					m_mcOnline.Enabled = true;
					m_bcOnline.Pushed = false;
					break;
				// UNREADY shows the online image but the connect text, and it disables both
				// commands so no toggle can start.
				case eDeviceManager_NetworkState.UNREADY:
                    if (m_ilOnline.Images.Count >= 2)
						m_bcOnline.Image = (Image)m_ilOnline.Images[1];
                    else
					    m_bcOnline.Image = null;
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");	// "Connect to the network"
					m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");	// "Connect to the network"
					m_bcOnline.Enabled = false;
					m_mcOnline.Enabled = false;
					break;
			}

			// Raised only after the commands reflect the new state. DisplayUpdate_Raise checks the
			// enable flag again, so external callers obey it too.
			DisplayUpdate_Raise();
		}
		// -------------------------------------------------------------------------
		// MenuController events
		// -------------------------------------------------------------------------
		/// <summary>
		/// Event handler called when the disply needs to be updated
		/// </summary>
		public event EventHandler DisplayUpdate;
		/// <summary>
		/// Raise the DisplayUpdate event
		/// </summary>
		public void DisplayUpdate_Raise()
		{
			// Dont update the display if updating is disabled
			if(m_bEnableDisplayUpdate == false)	return;

			// Raise the DisplayUpdate event
			if(DisplayUpdate != null)
				DisplayUpdate(this, null);
		}
		// -------------------------------------------------------------------------
		// Event handler of the MenuController
        private void OnOnlineButton(object sender, EventArgs e)
        {
            if(m_oPlugInModule == null) return;
            // With no active device manager, clicking does nothing and the controls are not
            // refreshed.
            if (m_oPlugInModule.ActiveDeviceManager == null) return;

            // Going online always uses ASYNC_CONFIG, so the state may still change after
            // SetNetworkOnline returns.
            eSynchronisationType syncType = eSynchronisationType.ASYNC_CONFIG;
            // Toggles based on the current state: INACTIVE goes online, ACTIVE goes offline, and
            // UNREADY is ignored.
            switch (m_oPlugInModule.ActiveDeviceManager.NetworkState)
            {
                case eDeviceManager_NetworkState.INACTIVE:
                    m_oPlugInModule.ActiveDeviceManager.SetNetworkOnline(syncType);
                    break;
                case eDeviceManager_NetworkState.ACTIVE:
                    m_oPlugInModule.ActiveDeviceManager.SetNetworkOffline(false);
                    break;
                case eDeviceManager_NetworkState.UNREADY:
                    break;
            }
            // Refreshes through the module rather than locally, so every control the module
            // manages picks up the new state.
            m_oPlugInModule.UpdateControls();
        }
        // -------------------------------------------------------------------------
        /// <summary>
        /// Shows PlugInModule_SBOX_M_Options_Dlg to reset the user settings
        /// </summary>
        /// <param name="sender">Callers object reference</param>
        /// <param name="e">Event arguments</param>
		private void OnPlugInOptions(Object sender, EventArgs e)
		{
			if(m_oPlugInModule == null)	return;

			PlugInModule_SBOX_M_Options_Dlg	dlgOptions = new PlugInModule_SBOX_M_Options_Dlg(m_oPlugInModule);
			// The dialog is modal. The refresh below runs only after it closes, so any settings it
			// changed are reflected.
			dlgOptions.ShowDialog();
            m_oPlugInModule.UpdateControls();
		}
		// -------------------------------------------------------------------------
		// Preferences
		/// <summary>
		/// Load the preferences of the menu commands
		/// </summary>
		/// <param name="strFamilyPath">default path to the TORNETOR-Family</param>
		public void LoadPreferences(string strFamilyPath)
		{
		}

		// -------------------------------------------------------------------------
		/// <summary>
		/// Save the preferences of the menu commands
		/// </summary>
		/// <param name="strFamilyPath">default path to the TORNETOR-Family</param>
		public void SavePreferences(string strFamilyPath)
		{
		}
		// -------------------------------------------------------------------------

		#endregion
	}
}
