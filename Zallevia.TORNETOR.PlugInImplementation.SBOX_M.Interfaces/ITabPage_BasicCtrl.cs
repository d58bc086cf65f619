using System;
using System.Windows.Forms;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// Shared contract for the configuration tab pages, covering selection events, preferences and
    /// display refresh.
    /// </summary>
    public interface ITabPage_BasicCtrl : IDisposable
    {
        #region Events
        //SelectedIndexChanged Event
        //IndexChanged Event der Control
        event EventHandler SelectedIndexChanged;
        //tritt ein wenn das TabPage das erste mal angezeigt wird bzw. auf dieses TabPage gewechselt wird
        event EventHandler TabPageSelected;
        //tritt ein wenn dieses TabPage verlassen wird
        event EventHandler TabPageDeSelected;
        #endregion Events

        #region Preferenzes IO
        /// <summary>
        /// Preferences are stored per family path, so the same path must be handed to
        /// LoadPreferences and SavePreferences.
        /// </summary>
        void LoadPreferences(string strFamilyPath);
        void SavePreferences(string strFamilyPath);
        #endregion Preferenzes IO

        //Methode zurm updaten der Anzeige
        void DisplayUpdateControls();

        //tritt ein wenn der displayUpdate-Wert übers NametoNAme-Control wechselt
        event EventHandler DisplayUpdate;
    }
}
