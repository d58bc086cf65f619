/*
 * Builds and maintains the plug-in's entries in the host frame: a toolbar separator, a connect
 * button with two images, a matching connect menu item and an options menu item. After
 * construction, InitializeMenuToolbarCtrl_Manager must run before SetPluginActivationState, which
 * adds these commands to the frame's collections or removes them. UpdateControls reads the
 * module's network state to set each control's image, tooltip, text, enabled and pushed state,
 * then raises DisplayUpdate so other windows can refresh. A shared flag suppresses both of those
 * steps. Clicks on the button or the menu item toggle the active device manager online or offline,
 * and the module's LanguageChanged event re-runs translation.
 */
using System;
using System.Windows.Forms;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.Interfaces.Gui;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M 
{
	public class MenuToolbarCtrl_Manager
	{
        /// <summary>
        /// Set once in the constructor and cleared only by the finalizer; the handlers and
        /// UpdateControls check it for null before use.
        /// </summary>
        private PlugInModule_SBOX_M m_oPlugInModule;

        // create reference to menu and toolbar
        // This class is created and managed by the PlugInModul.
        private IMenuCommand m_oFrameMenu = null;
        /// <summary>
        /// Both frame references stay null until InitializeMenuToolbarCtrl_Manager runs, and
        /// SetPluginActivationState dereferences them without a check, so it must not be called
        /// earlier.
        /// </summary>
        private IToolControl m_oFrameToolbar = null;

        // MenuToolbarCtrl_Manager ImageList
        private ImageList m_ilOnline;

        // create references to toolbar and menu items added by your program
        private IButtonCommand m_bcOnline;
        /// <summary>
        /// Each command is created once and reused; activation only adds or removes these same
        /// instances.
        /// </summary>
        private ISeperatorCommand m_scSeperator;
        // menu items

        // network menu menuitem
        private IMenuCommand m_mcOnline;
        /// <summary>
        /// The connect item is wired to OnOnlineButton like the toolbar button, so both trigger the
        /// same toggle.
        /// </summary>
        private IMenuCommand m_mcPlugInOptions;
        
        // Enable DisplayUpdate
        protected bool m_bEnableDisplayUpdate = true;

        //---------------------------------------------------------------------
        public MenuToolbarCtrl_Manager(PlugInModule_SBOX_M oPlugInModule)
        {
            // Guarding here lets the rest of the class rely on the module reference until the
            // finalizer clears it.
            if ( oPlugInModule == null )
                throw new ArgumentNullException("PlugInModule_SBOX_M oPlugInModule", "MenuToolbarCtrl_Manager(): Contructor was called with null reference");
            
            // The constructor ends by calling Translate. Because the menu items and button are
            // still null at that point, Translate skips the options text and UpdateControls
            // returns at its first guard, so construction only stores the module and subscribes.
            m_oPlugInModule = oPlugInModule;

            // register for language changed event
            m_oPlugInModule.LanguageChanged += new EventHandler(OnLanguageChanged);

            // translate the plugin
            this.Translate();
        }

        //---------------------------------------------------------------------
        ~MenuToolbarCtrl_Manager()
        {
            // Removing a newly built delegate works because delegate removal matches on target and
            // method, not on the delegate instance.
            if (m_oPlugInModule != null)
                m_oPlugInModule.LanguageChanged -= new System.EventHandler(this.OnLanguageChanged);

            m_oPlugInModule = null;
        }

        //---------------------------------------------------------------------
        public PlugInModule_SBOX_M PlugInModule { get { return m_oPlugInModule; } }

        //---------------------------------------------------------------------
        public void InitializeMenuToolbarCtrl_Manager(IMenuCommand oFrameMenu, IToolControl oFrameToolbar)
        {
            // set menu toolbar member variables
            m_oFrameMenu = oFrameMenu;
            m_oFrameToolbar = oFrameToolbar;

            // Index 0 is shown while offline; index 1 is shown while online and also while no
            // device is present.
            m_ilOnline = new ImageList();
            // Images added to an ImageList are scaled to this 48 by 16 pixel size.
            m_ilOnline.ImageSize = new System.Drawing.Size(48, 16);
            m_ilOnline.Images.Add( System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.online_0.bmp")) ); // 0
            m_ilOnline.Images.Add( System.Drawing.Image.FromStream(m_oPlugInModule.ExecutingAssembly.GetManifestResourceStream("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.EmbeddedResources.online_1.bmp")) ); // 1

            // White pixels in both bitmaps are drawn as transparent.
            m_ilOnline.TransparentColor = System.Drawing.Color.White;
            
            // Create seperator command
            m_scSeperator = m_oFrameToolbar.CreateSeperatorCommand();

            // Create network button
            m_bcOnline = m_oFrameToolbar.CreateButtonCommand(m_ilOnline.Images[0], "", null, new EventHandler(this.OnOnlineButton));
            m_bcOnline.ButtonStyle = ButtonStyle.Button;
            // The button starts with the connect tooltip; UpdateControls replaces the image,
            // tooltip and menu text once it runs with a known network state.
            m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

            // Create network menuitem
            m_mcOnline = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden"), new EventHandler(this.OnOnlineButton));

            // MenuToolbarCtrl_Manager Options
            m_mcPlugInOptions = m_oFrameMenu.CreateMenuCommand(PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions", "Optionen"), new EventHandler(this.OnPlugInOptions));
        }

        //---------------------------------------------------------------------
        public void DeleteMenuToolbarControls()
        {
            // The commands are removed from the frame first, while the references are still valid.
            // Nulling them afterwards makes UpdateControls return early from then on.
            SetPluginActivationState(false);

            m_scSeperator   = null;
            m_bcOnline      = null;
            m_mcOnline      = null;
            m_mcPlugInOptions = null;
        }

        //---------------------------------------------------------------------
        public void SetPluginActivationState(bool bActivate)
        {
            // Every add and remove is guarded by Contains, so calling this twice with the same
            // value still leaves exactly one copy of each command in the frame, or none.
            if (bActivate)
            {
                if ( !m_oFrameToolbar.Commands.Contains(m_scSeperator) )
                    m_oFrameToolbar.Commands.Add(m_scSeperator);
                
                if ( !m_oFrameToolbar.Commands.Contains(m_bcOnline) )
                    m_oFrameToolbar.Commands.Add(m_bcOnline);

                if ( !m_oFrameMenu.MenuCommands.Contains(m_mcOnline) )
                    m_oFrameMenu.MenuCommands.Add(m_mcOnline);

                if ( !m_oFrameMenu.MenuCommands.Contains(m_mcPlugInOptions) )
                    m_oFrameMenu.MenuCommands.Add(m_mcPlugInOptions);
            }
            else
            {
                if ( m_oFrameToolbar.Commands.Contains(m_scSeperator) )
                    m_oFrameToolbar.Commands.Remove(m_scSeperator);

                if ( m_oFrameToolbar.Commands.Contains(m_bcOnline) )
                    m_oFrameToolbar.Commands.Remove(m_bcOnline);

                if ( m_oFrameMenu.MenuCommands.Contains(m_mcOnline) )
                    m_oFrameMenu.MenuCommands.Remove(m_mcOnline);

                if ( m_oFrameMenu.MenuCommands.Contains(m_mcPlugInOptions) )
                    m_oFrameMenu.MenuCommands.Remove(m_mcPlugInOptions);
            }
        }

        //---------------------------------------------------------------------
        public virtual void OnLanguageChanged(object sender, EventArgs e)
        {
            // translate the plugin
            Translate();
        }

        //---------------------------------------------------------------------
        protected void Translate()
        {
            // Only the options text is translated here. The connect button and menu item get their
            // translated texts from UpdateControls, which this method calls next.
            if ( PlugInModule != null )
            {
                // if the menus and toolbar buttons are already created
                if ( m_mcPlugInOptions != null )
                    m_mcPlugInOptions.Text = PlugInModule.Translate("MenuToolbarCtrl_Manager.PlugInOptions", "Benutzereinstellungen zurücksetzen");

                // update all controls
                this.UpdateControls();
            }
        }

        //---------------------------------------------------------------------
        public bool EnableDisplayUpdate { get { return m_bEnableDisplayUpdate; } }
        //---------------------------------------------------------------------
        public void SetEnableDisplayUpdate(bool bEnable)
        {
            // Changing the flag refreshes nothing by itself; after re-enabling, a caller needs
            // UpdateControls or DisplayUpdate_Raise to bring the display up to date.
            m_bEnableDisplayUpdate = bEnable;
        }

        //---------------------------------------------------------------------
        public void UpdateControls()
        {
            // Returns early before InitializeMenuToolbarCtrl_Manager has created the controls and
            // after DeleteMenuToolbarControls has cleared them.
            if ( (m_oPlugInModule == null) || (m_bcOnline == null) || (m_mcOnline == null) )
                return;

            // With updates disabled, the controls keep their last state and DisplayUpdate is not
            // raised.
            if ( !m_bEnableDisplayUpdate )
                return;

            //
            // network button
            //
            switch (m_oPlugInModule.NetworkState)
            {
                //
                // SBOX is online
                //
                case eDeviceManager_NetworkState.Online :
                    // The count check means an image list with fewer than two images leaves the
                    // button without an image instead of throwing.
                    if ( m_ilOnline.Images.Count >= 2 )
                        m_bcOnline.Image = m_ilOnline.Images[1];
                    else    
                        m_bcOnline.Image = null;

                    // set tooltips
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");

                    // set menuitems
                    m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Disconnect", "Netzwerk trennen");

                    // enable controls
                    m_bcOnline.Enabled = true;
                    // Pushed set to true shows the button pressed while the network is connected,
                    // so its tooltip and text offer to disconnect.
                    m_mcOnline.Enabled = true;

                    // set status
                    m_bcOnline.Pushed = true;
                    break;
                    
                //
                // SBOX is offline
                //
                case eDeviceManager_NetworkState.Offline :
                    // Only one image is needed for this state, so the check is for at least one.
                    if ( m_ilOnline.Images.Count >= 1 )
                        m_bcOnline.Image = m_ilOnline.Images[0];
                    else    
                        m_bcOnline.Image = null;

                    // set tooltips
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

                    // set menuitems
                    m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

                    // enable controls
                    m_bcOnline.Enabled = true;
                    m_mcOnline.Enabled = true;

                    // set status
                    m_bcOnline.Pushed = false;
                    // Pushed is cleared so the button appears released while offline.
                    break;

                //
                // no SBOX
                //
                case eDeviceManager_NetworkState.Empty :
                    if ( m_ilOnline.Images.Count >= 2 )
                        m_bcOnline.Image = m_ilOnline.Images[1];
                    else    
                        m_bcOnline.Image = null;

                    // set tooltips
                    m_bcOnline.Tooltip = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

                    // set menuitems
                    m_mcOnline.Text = PlugInModule.Translate("CommonTitle.Connect", "Netzwerk verbinden");

                    // With no device, both controls are disabled so the toggle cannot be clicked;
                    // Pushed keeps whatever value it had before.
                    m_bcOnline.Enabled = false;
                    m_mcOnline.Enabled = false;
                    // A state outside these three cases changes no control, yet DisplayUpdate is
                    // still raised below.
                    break;
            }         

            // Raise update event to all other windows
            DisplayUpdate_Raise();
        }

        //---------------------------------------------------------------------
        public event EventHandler DisplayUpdate;

        //---------------------------------------------------------------------
        public void DisplayUpdate_Raise()
        {
            // check display update is enabled
            if ( !m_bEnableDisplayUpdate )
                return;

            // raise event
            if ( DisplayUpdate != null )
                DisplayUpdate(this, null);
        }

        //---------------------------------------------------------------------
        private void OnOnlineButton(Object sender, EventArgs e)
        {
            // The same handler serves both the toolbar button and the connect menu item.
            if ( m_oPlugInModule == null )
                return;

            // Without an active device manager there is nothing to toggle, and the display is not
            // refreshed either.
            if ( m_oPlugInModule.ActiveDeviceManager == null )
                return;

            // This synchronisation mode is used every time the button takes the device online.
            eSynchronisationType eSynchronType = eSynchronisationType.CompareAndRequestUser;

            // check active DeviceManager state
            switch ( m_oPlugInModule.ActiveDeviceManager.NetworkState )
            {
                //
                // SBOX is offline
                //
                case eDeviceManager_NetworkState.Offline :
                    // Offline goes online and online goes offline, so a single control acts as a
                    // toggle.
                    if ( !m_oPlugInModule.ActiveDeviceManager.SetNetworkOnline(eSynchronType) )
                    {
                    } 
                    break;
                    
                //
                // SBOX is online
                //
                case eDeviceManager_NetworkState.Online :
                    // if the SBOX is online go offline
                    if ( !m_oPlugInModule.ActiveDeviceManager.SetNetworkOffline(false) )
                    {
                    }
                    break;
                //
                // no SBOX
                //
                case eDeviceManager_NetworkState.Empty :
                    // With no device, the state is left alone and the code goes straight to the
                    // refresh below.
                    break;
            }

            // The refresh is requested through the module rather than by calling this class's
            // UpdateControls directly. It runs after every handled state, whether or not the state
            // change succeeded.
            m_oPlugInModule.UpdateControls();
        }
        //---------------------------------------------------------------------
        private void OnPlugInOptions(Object sender, EventArgs e)
        {
            if ( m_oPlugInModule == null )
                return;

            // A new dialog is built on each click and shown modally, so the refresh below runs
            // only after the user closes it.
            PlugInModule_SBOX_M_Options_Dlg oOptionsDlg = new PlugInModule_SBOX_M_Options_Dlg(m_oPlugInModule);
            
            // show dialog
            oOptionsDlg.ShowDialog();

            // The refresh runs after the dialog closes so any settings changed in it are reflected
            // in the controls.
            m_oPlugInModule.UpdateControls();
        }

        //---------------------------------------------------------------------
        public void LoadPreferences(string strFamilyPath)
        {
        }

        //---------------------------------------------------------------------
        public void SavePreferences(string strFamilyPath)
        {
        }
    }
}
