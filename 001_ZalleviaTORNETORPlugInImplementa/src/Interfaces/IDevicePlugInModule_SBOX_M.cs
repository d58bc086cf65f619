/*
 * Contract for a device plug-in module: it builds and removes settings and archive tab pages per
 * sequence, reports its assembly and version, exposes network, path and temp-file settings along
 * with the active sequences, archive, device manager and preferences, and raises change and
 * display-update events.
 */
using System;
using System.Reflection;

using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;


namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces
{
  public interface IDevicePlugInModule_SBOX_M : IHelp_Host, IHelp_Provider,
                                                ITranslation_Host, ITranslation_Provider
  {
    #region Interface-Methods------------------
    /// <summary>
    /// Each Add method returns the page it built for one sequence, and the paired Remove method
    /// takes a sequence of the same type.
    /// </summary>
    ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz oSingleSequenz);
    void RemoveDeviceSettingsControls(SingleSequenz oSingleSequenz);

    ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz oMultiSequenz);
    void RemoveArchiveRecordControls(MultiSequenz oMultiSequenz);
    #endregion


    #region Interface-Properties---------------
    Assembly ExecutingAssembly { get; }
    Version ExecutingAssemblyVersion { get; }

    event EventHandler EnvironmentChanged;
    string NetworkName { get; }
    UInt64 NetworkID { get; }
    string FamilyPath { get; }
    string ProjectPath { get; }
    string TempFileFolderPath { get; }
    bool UseTempFileFolder { get; }
    bool UseSequenzDataListFile { get; }

    MultiSequenz ActiveMultiSequenz { get; }
    MultiSequenzList MultiSequenzArchive { get; }
    DeviceManager ActiveDeviceManager { get; }
    Preferences Preferences { get; }

    event EventHandler DisplayUpdate;


    void UpdateControls();
    #endregion

  }
}
