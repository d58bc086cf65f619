/*
 * Two enums map the same names to image indexes 0 to 7, one for tab controls and one for tree
 * controls.
 */
namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M
{
    public enum eTabCtrlImageIndex
    {
        MainRoot = 0,
        Network_Online,        
        Network_Offline,        
        DeviceSettings_Online,
        DeviceSettings_Offline,
        Record_Manager,
        Record_Archive,
        RecordedArchive_Player,        
    }

    public enum eTreeCtrlImageIndex
    {
        MainRoot = 0,
        Network_Online,        
        Network_Offline,        
        DeviceSettings_Online,
        DeviceSettings_Offline,
        Record_Manager,
        Record_Archive,
        RecordedArchive_Player,        
        /// <summary>
        /// Counting up from MainRoot = 0, End gets 8; new images go before it.
        /// </summary>
        End, // number of images (TreeCtrl_Manager.LoadImages)
    }
}
