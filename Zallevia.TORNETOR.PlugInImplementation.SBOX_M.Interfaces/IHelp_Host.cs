namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces
{
    /// <summary>
    /// The help host; CreateHelpSupport must be called only after the host is initialized.
    /// </summary>
    public interface IHelp_Host: IHelp_Provider
    {
        //Init after Host intialized !	
        bool CreateHelpSupport(string strHelpLinkPath, string strHelpFilesPath);

        //Zugriff auf HelpSystem
        object HelpDelegate { get; }
    }
}
