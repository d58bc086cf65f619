/*
 * Tests the SBOX_M base layer: translation lookup, binary saving of preferences and multi
 * sequences, the discovery packet layout, password encoding, and the device manager's login,
 * search, add, online/offline and service dialogs. The network tests each build a temporary
 * project with NewProject, start a device with StartDevice on their own loopback address, drive
 * the DeviceManager of the project's active MultiSequenz, and delete the project folder
 * afterwards. Dialog tests arm a WhenShown timer before the blocking service call and dispose it
 * once that call returns, so the timer answers the modal dialog from the test thread's own message
 * loop.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0102;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    public class BaseTests
    {
        // The plug-in module as Base sees it (006's PlugInModule_SBOX_M plays this part in the product).
        internal class TestPlugInModule : IDevicePlugInModule_SBOX_M
        {
            public string Family, Project;
            public Preferences Prefs = new Preferences();
            public MultiSequenz Active;
            /// <summary>
            /// Family and project share one folder, so FamilyPath, ProjectPath and
            /// TempFileFolderPath all give the same path.
            /// </summary>
            public TestPlugInModule(string strDir) { Family = Project = strDir; }
            public bool CreateHelpSupport(string a, string b) { return true; }
            public object HelpDelegate { get { return null; } }
            public void AddHelpSupport(object o) { }
            /// <summary>
            /// Returns the module itself, so help calls made through the host interface land on the
            /// members above.
            /// </summary>
            public IHelp_Host HelpHost { get { return this; } }
            public bool CreateTranslationSupport(string s) { return true; }
            public event EventHandler LanguageChanged { add { } remove { } }
            public string Language { get; set; } = "DE";
            /// <summary>
            /// No table is loaded: the one-argument form yields null and the two-argument form
            /// yields the caller's default, as a missing key does in TranslationTable.
            /// </summary>
            public string Translate(string strID) { return null; }
            public string Translate(string strID, string strDefault) { return strDefault; }
            /// <summary>
            /// Returns the module itself, so translation calls made through the host interface land
            /// on the two Translate methods above.
            /// </summary>
            public ITranslation_Host Translation_Host { get { return this; } }
            public ITabPage_DeviceSettings AddDeviceSettingsControls(SingleSequenz o) { return null; }
            public void RemoveDeviceSettingsControls(SingleSequenz o) { }
            public ITabPage_ArchiveRecord AddArchiveRecordControls(MultiSequenz o) { return null; }
            public void RemoveArchiveRecordControls(MultiSequenz o) { }
            public Assembly ExecutingAssembly { get { return typeof(MultiSequenz).Assembly; } }
            public Version ExecutingAssemblyVersion { get { return ExecutingAssembly.GetName().Version; } }
            public event EventHandler EnvironmentChanged { add { } remove { } }
            public string NetworkName { get { return "Testnetz"; } }
            public ulong NetworkID { get { return 7; } }
            public string FamilyPath { get { return Family; } }
            public string ProjectPath { get { return Project; } }
            public string TempFileFolderPath { get { return Project; } }
            public bool UseTempFileFolder { get { return false; } }
            public bool UseSequenzDataListFile { get { return false; } }
            public MultiSequenz ActiveMultiSequenz { get { return Active; } }
            public MultiSequenzList MultiSequenzArchive { get { return null; } }
            /// <summary>
            /// Null until Active is set; NewProject sets it, while the save test leaves it null and
            /// never reads it.
            /// </summary>
            public DeviceManager ActiveDeviceManager { get { return Active == null ? null : Active.DeviceManager; } }
            public Preferences Preferences { get { return Prefs; } }
            public void UpdateControls() { }
            public event EventHandler DisplayUpdate { add { } remove { } }
        }

        /// <summary>
        /// Serializes with full assembly names and deserializes into a new object graph, so a test
        /// can check which fields survive the save.
        /// </summary>
        internal static T RoundTrip<T>(T o)
        {
            // as PlugInModule_SBOX_M saves its project and preferences
            var f = new BinaryFormatter { AssemblyFormat = FormatterAssemblyStyle.Full };
            var ms = new MemoryStream();
            f.Serialize(ms, o);
            // Rewinds to the start; otherwise Deserialize would begin reading at the end of what
            // was just written.
            ms.Position = 0;
            return (T)new BinaryFormatter().Deserialize(ms);
        }

        [Fact]
        public void TranslationTable_TranslatesInTheChosenLanguageAndFallsBack()
        {
            // A "N"-format Guid gives 32 hex digits without hyphens, so parallel or repeated runs
            // never share a file.
            string strFile = Path.Combine(Path.GetTempPath(), "BaseTests.TranslationTable." + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(strFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<TranslationTable xmlns=\"http://Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Base.Translation\" Version=\"1\">" +
                "<Language ID=\"EN\" Description=\"English\"/><Language ID=\"DE\" Description=\"Deutsch\"/>" +
                "<Item ID=\"DialogTitle.Cancel\"><Translation Language=\"EN\" Content=\"Cancel\"/><Translation Language=\"DE\" Content=\"Abbrechen\"/></Item>" +
                "</TranslationTable>");
            // The finally removes the file even when an assertion throws.
            try
            {
                var oTable = new TranslationTable(strFile);
                oTable.SetLanguage("DE");
                Assert.Equal("Abbrechen", oTable.Translate("DialogTitle.Cancel"));
                // unknown language: the first one; unknown key: null, so the caller's default is used
                oTable.SetLanguage("FR");
                Assert.Equal("Cancel", oTable.Translate("DialogTitle.Cancel"));
                Assert.Null(oTable.Translate("DialogTitle.Unknown"));
            }
            finally { File.Delete(strFile); }
        }

        [Fact]
        public void Preferences_AndMultiSequenz_SurviveTheProjectSave()
        {
            var oModule = new TestPlugInModule(Path.GetTempPath());
            // A manager without a host, used here only to encode the stored password.
            var oDeviceManager = new DeviceManager(null);

            var oKnown = new Device_NetworkProperties();
            oKnown.DeviceNetwork_Address = "127.0.0.5";
            oKnown.DevicePassword = oDeviceManager.EncodePassword("secret");
            oModule.Prefs.KnownDeviceList.Add(oKnown);
            oModule.Prefs.MostRecentAddInFile = "/tmp/addin.sboa";
            // The known device list and the add-in path must both come back after the save; the
            // encoded password bytes must compare equal to the originals.
            Preferences oPrefs = RoundTrip(oModule.Prefs);
            Assert.Equal("/tmp/addin.sboa", oPrefs.MostRecentAddInFile);
            Assert.Single(oPrefs.KnownDeviceList);
            var oKnownBack = (Device_NetworkProperties)oPrefs.KnownDeviceList[0];
            Assert.Equal("127.0.0.5", oKnownBack.DeviceNetwork_Address);
            Assert.Equal(oKnown.DevicePassword, oKnownBack.DevicePassword);

            var oMulti = new MultiSequenz(oModule);
            oMulti.MultiSequenzName = "Messung 1";
            oMulti.MultiSequenzRemark = "Bemerkung";
            oMulti.DeviceManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Address = "127.0.0.5";
            oMulti.DeviceManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Port = 41234;
            // Initialize runs before the checks, and the test then expects PlugInModule to be the
            // very module passed to it, not the one referenced before the save.
            MultiSequenz oBack = RoundTrip(oMulti);
            oBack.Initialize(oModule, false);
            Assert.Equal("Messung 1", oBack.MultiSequenzName);
            Assert.Equal("Bemerkung", oBack.MultiSequenzRemark);
            Assert.Equal("127.0.0.5", oBack.DeviceManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Address);
            Assert.Equal(41234, oBack.DeviceManager.NetworkDiscoveryProperties.DeviceNetwork_Search_Port);
            Assert.Same(oModule, oBack.PlugInModule);
        }

        [Fact]
        public void DiscoveryRequest_AndNetInfBlock_AreBuiltAndParsed()
        {
            // Request layout checked below: an 8-byte ASCII tag, a UInt16 1 at offset 10, the TTL
            // as a UInt16 at 14, and at 22 a UInt32 payload length counting the bytes after a
            // 26-byte header; 26 + 4 gives the 30 bytes asserted.
            var oRequest = new DeviceManager_DataPackage_NetInf();
            oRequest.HeaderData_ResponseTTL = 32;
            byte[] baRequest = oRequest.GetRequestData();
            Assert.Equal(30, baRequest.Length);
            Assert.Equal("-UNETINF", Encoding.ASCII.GetString(baRequest, 0, 8));
            Assert.Equal(1, BitConverter.ToUInt16(baRequest, 10));
            Assert.Equal(32, BitConverter.ToUInt16(baRequest, 14));
            Assert.Equal(4u, BitConverter.ToUInt32(baRequest, 22));

            // the block as a device reports it
            var oDevice = new DeviceManager_DataPackage_NetInf();
            oDevice.DeviceNetwork_Address = "127.0.0.5";
            oDevice.DeviceNetwork_DataPort = 41000;
            oDevice.DeviceNetwork_MessagePort = 41001;
            oDevice.SetDeviceName("Kamera links");
            oDevice.SetNetworkName("Testnetz", 7);
            byte[] baWrite = oDevice.GetSendData();
            Assert.Equal("-DNETINF", Encoding.ASCII.GetString(baWrite, 0, 8));
            // Same header, followed by a 446-byte block and 4 more bytes; the length field at 22
            // holds 446 + 4 = 450, and the total is 26 + 450 = 476.
            Assert.Equal(26 + 446 + 4, baWrite.Length);
            Assert.Equal(446u + 4, BitConverter.ToUInt32(baWrite, 22));
            // Offsets inside the block: address bytes at 22, data port as Int32 at 42, device
            // name's first character at 318, each counted from the end of the 26-byte header.
            Assert.Equal(new byte[] { 127, 0, 0, 5 }, new ArraySegment<byte>(baWrite, 26 + 22, 4));
            Assert.Equal(41000, BitConverter.ToInt32(baWrite, 26 + 42));
            Assert.Equal((byte)'K', baWrite[26 + 318]);

            // Replaces the tag with the request's tag, because the last assertion shows the
            // unchanged send data is refused.
            Encoding.ASCII.GetBytes("-UNETINF").CopyTo(baWrite, 0);
            var oFound = new DeviceManager_DataPackage_NetInf();
            Assert.True(oFound.SetData_FromResponse(baWrite));
            // Parsing alone does not make the block valid; here it turns valid once ReceivedFrom
            // is set to an endpoint at the reported address.
            Assert.False(oFound.IsValidMuticasted);
            oFound.ReceivedFrom = new IPEndPoint(IPAddress.Parse("127.0.0.5"), 41002);
            Assert.True(oFound.IsValidMuticasted);
            Assert.Equal("127.0.0.5", oFound.DeviceNetwork_Address);
            Assert.Equal(41001, oFound.DeviceNetwork_MessagePort);
            Assert.Equal("Kamera links", oFound.DeviceName);
            Assert.Equal("Testnetz", oFound.NetworkName);
            Assert.Equal(7ul, oFound.NetworkID);

            // a reply under another name is not taken
            Assert.False(new DeviceManager_DataPackage_NetInf().SetData_FromResponse(oDevice.GetSendData()));
        }

        [Fact]
        public void LoginPassword_IsMd5CryptWithEmptySalt()
        {
            // No host is needed; EncodePassword gives bytes that are compared here as ASCII text.
            var oDeviceManager = new DeviceManager(null);
            Assert.Equal("$1$$ysVNzQc4CTMkp5daOdZ.3/", Encoding.ASCII.GetString(oDeviceManager.EncodePassword("secret")));
            // The second input is longer than 16 characters, so a second length of input is
            // covered; both expected strings are fixed outputs.
            Assert.Equal("$1$$3SW0x9T97N5BkvQ2nLR1u.", Encoding.ASCII.GetString(oDeviceManager.EncodePassword("a-longer-password-than-16")));
        }
        // A project with one multi sequence and a family folder holding the device plug-in the login script names.
        internal static TestPlugInModule NewProject(out string strDir)
        {
            // The trailing separator lets callers append file names directly, as both the copy
            // below and the check for the translation table do.
            strDir = Path.Combine(Path.GetTempPath(), "BaseTests." + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(strDir);
            Assembly oV0102 = typeof(Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_PlugInManager).Assembly;
            // Puts the assembly holding the V0102 device plug-in into the family folder, under the
            // name that the login script returns.
            File.Copy(oV0102.Location, strDir + Path.GetFileName(oV0102.Location));
            var oModule = new TestPlugInModule(strDir);
            // Gives the module an active multi sequence, so ActiveDeviceManager and
            // oModule.Active.DeviceManager are not null.
            oModule.Active = new MultiSequenz(oModule);
            return oModule;
        }

        [Fact]
        public void LoginScript_IsFetchedAndItsFilesAreTransferred()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.61"))
            {
                DeviceManager oDeviceManager = oModule.Active.DeviceManager;
                // ByHand builds the connection properties for the started device, and the
                // communicator connects with them directly, without a search.
                var oComm = new DeviceManager_Communicator_TCPIP(oDeviceManager, ByHand(oDevice));
                Assert.True(oComm.Connect());
                oComm.Send_Login(oDeviceManager.EncodePassword("geheim"));
                // Runs the device's login script over the open connection and returns the plug-in
                // assembly name; it also writes that assembly's translation table into the project
                // folder, which the last assertion checks.
                string strAssembly = oDeviceManager.ExecuteLoginScript(oComm, null, 100);
                oComm.DisConnect();
                Assert.Equal("Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102", strAssembly);
                Assert.True(File.Exists(strDir + strAssembly + ".TranslationTable.xml"));
            }
            // Runs after the using block, so the device is disposed before its files are deleted.
            Directory.Delete(strDir, true);
        }

        [Fact]
        public void SearchAndAdd_FindsTheDeviceAndLoadsItsPlugIn()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.62"))
            {
                DeviceManager oDeviceManager = oModule.Active.DeviceManager;
                Device_NetworkDiscoveryProperties oSearch = oDeviceManager.NetworkDiscoveryProperties;
                oSearch.DeviceNetwork_Search_Address = oDevice.DiscoveryEndPoint.Address.ToString();
                oSearch.DeviceNetwork_Search_Port = oDevice.DiscoveryEndPoint.Port;
                // TTL 1 and 600 ms of search time are enough for a device on the local host.
                oSearch.DeviceNetwork_Search_TTL = 1;
                oSearch.DeviceNetwork_Search_Time = 600;

                var oFound = new Device_NetworkPropertyList();
                // DeviceFind fills the list and returns how many devices answered, which must be
                // exactly the one started above.
                Assert.Equal(1, oDeviceManager.DeviceFind(oFound));
                Assert.Equal("Cam A", oFound[0].DeviceName);
                Assert.Equal(oDevice.DataPort, oFound[0].DeviceNetwork_DataPort);

                // The encoded password must be set before AddDevice, which logs in to load the
                // plug-in named by the login script.
                oDeviceManager.EnterEncodeDevicePassword("geheim", oFound[0], true);
                Assert.True(oDeviceManager.AddDevice(oFound[0], true));
                Assert.Equal(1, oDeviceManager.Count);
                // The device object comes from the copied V0102 assembly, and adding it passes the
                // host's NetworkName on to the device.
                Assert.IsType<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_Device>(oDeviceManager.DeviceFromIndex(0));
                Assert.Equal("Testnetz", oDevice.NetworkName);
                // Removes the device from the manager before the folder and the device are torn
                // down.
                oDeviceManager.DeleteDevice(oDeviceManager.DeviceFromIndex(0));
            }
            Directory.Delete(strDir, true);
        }
        [Fact]
        public void AddedByHand_GoesOnlineAndOffline()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.63"))
            {
                DeviceManager oDeviceManager = oModule.Active.DeviceManager;
                Assert.True(AddByHand(oDeviceManager, oDevice));
                // Adding by hand leaves the network offline with no session open on the device.
                Assert.Equal(eDeviceManager_NetworkState.Offline, oDeviceManager.NetworkState);
                Assert.False(oDevice.LoggedIn);

                // Going online logs in to each device; going offline below logs out again, as
                // LoggedIn shows on the device side.
                Assert.True(oDeviceManager.SetNetworkOnline(eSynchronisationType.OverrideInPlugIn, true));
                Assert.Equal(eDeviceManager_NetworkState.Online, oDeviceManager.NetworkState);
                IDevice itfDevice = oDeviceManager.DeviceFromIndex(0);
                Assert.IsType<Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102.Device_Device>(itfDevice);
                Assert.True(itfDevice.DeviceOnline);
                Assert.True(oDevice.LoggedIn);

                Assert.True(oDeviceManager.SetNetworkOffline(true));
                Assert.Equal(eDeviceManager_NetworkState.Offline, oDeviceManager.NetworkState);
                Assert.False(oDevice.LoggedIn);
                oDeviceManager.DeleteDevice(itfDevice);
            }
            Directory.Delete(strDir, true);
        }

        // Acts on a modal dialog of type T as soon as it shows (the test thread runs its message loop);
        // message boxes shown afterwards are answered with OK (Mono shows them as forms).
        internal static Timer WhenShown<T>(Action<T> act) where T : Form
        {
            // A Windows Forms timer ticks on the test thread while the modal dialog's message loop
            // runs, so act reaches the dialog on its own thread every 50 ms until it shows.
            var oTimer = new Timer { Interval = 50 };
            bool bDone = false;
            oTimer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (!f.Visible) continue;
                    // bDone makes act run only once; every later tick only answers message boxes.
                    if (!bDone && f is T) { bDone = true; act((T)f); return; }
                    // Each branch returns straight away, so the loop never goes on through
                    // OpenForms after a form was closed.
                    if (bDone && f.GetType().Name == "MessageBoxForm") { f.DialogResult = DialogResult.OK; f.Close(); return; }
                }
            };
            oTimer.Start();
            // The caller must dispose the timer after the modal call returns, or it keeps ticking
            // into later tests.
            return oTimer;
        }

        [Fact]
        public void ChangePassword_ReachesTheDeviceAndTheKnownDevices()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.64"))
            {
                DeviceManager oDeviceManager = oModule.Active.DeviceManager;
                Device_NetworkProperties oProps = ByHand(oDevice);
                // The manager needs the current password to log in before it can change it.
                oDeviceManager.EnterEncodeDevicePassword("geheim", oProps, true);
                Timer oTimer = WhenShown<Device_ChangePassword_Dlg>(d =>
                {
                    Field<TextBox>(d, "m_oTbOldPassword").Text = "geheim";
                    Field<TextBox>(d, "m_oTbNewPassword").Text = "anders1";
                    Field<TextBox>(d, "m_oTbNewPassword2").Text = "anders1";
                    // Fills the old password and the new one twice, then clicks OK to close the
                    // dialog.
                    Field<Button>(d, "m_oBtnOKClose").PerformClick();
                });
                // Opens the modal dialog and blocks until the timer's action has closed it.
                Assert.True(oDeviceManager.DeviceService_ChangePassword(oProps));
                oTimer.Dispose();
                Assert.True(oDevice.CheckPassword("anders1"));
                // The new password must reach both the device and the password the manager stores
                // for these properties.
                Assert.Equal(oDeviceManager.EncodePassword("anders1"), oDeviceManager.GetDevicePassword(oProps));
            }
            Directory.Delete(strDir, true);
        }
        [Fact]
        public void ChangeNetworkSettings_WritesTheBlockAndReboots()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            using (SboxDeviceStandIn oDevice = StartDevice("127.0.0.65"))
            {
                DeviceManager oDeviceManager = oModule.Active.DeviceManager;
                Device_NetworkDiscoveryProperties oSearch = oDeviceManager.NetworkDiscoveryProperties;
                oSearch.DeviceNetwork_Search_Address = oDevice.DiscoveryEndPoint.Address.ToString();
                oSearch.DeviceNetwork_Search_Port = oDevice.DiscoveryEndPoint.Port;
                // Shorter search time than the search test; TTL stays at its default.
                oSearch.DeviceNetwork_Search_Time = 400;
                var oFound = new Device_NetworkPropertyList();
                Assert.Equal(1, oDeviceManager.DeviceFind(oFound));
                oDeviceManager.EnterEncodeDevicePassword("geheim", oFound[0], true);
                // the same port twice is refused with an error box; Cancel then leaves the found device as it was
                Timer oTimer = WhenShown<Device_ChangeNetworkSettings_Dlg>(d =>
                {
                    // Sets the data port to the message port's value, so the two ports are the
                    // same.
                    Field<TextBox>(d, "m_oTbDeviceNetwork_DataPort").Text = Field<TextBox>(d, "m_oTbDeviceNetwork_MessagePort").Text;
                    // The clicks are queued with BeginInvoke so they run after this tick: OK opens
                    // the error box, which the timer answers, and then Cancel closes the dialog.
                    d.BeginInvoke((Action)(() => { Field<Button>(d, "m_oBtnOKClose").PerformClick(); Field<Button>(d, "m_oBtnCancel").PerformClick(); }));
                });
                // Cancel makes the call return false and leaves the found properties and the
                // device untouched, with no reboot.
                Assert.False(oDeviceManager.DeviceService_ChangeNetworkSettings(oFound[0]));
                oTimer.Dispose();
                Assert.Equal(oDevice.DataPort, oFound[0].DeviceNetwork_DataPort);
                Assert.Equal(oDevice.MessagePort, oFound[0].DeviceNetwork_MessagePort);
                Assert.Equal(0, oDevice.RebootCount);
                oTimer = WhenShown<Device_ChangeNetworkSettings_Dlg>(d =>
                {
                    Field<TextBox>(d, "m_oTbDeviceName").Text = "Cam B";
                    Field<TextBox>(d, "m_oTbDeviceNetwork_DataPort").Text = "41500";
                    Field<Button>(d, "m_oBtnOKClose").PerformClick();
                });
                // A valid change is written to the device, which reboots once and then reports the
                // new name and data port.
                Assert.True(oDeviceManager.DeviceService_ChangeNetworkSettings(oFound[0]));
                oTimer.Dispose();
                Assert.Equal(1, oDevice.RebootCount);
                Assert.Equal("Cam B", oDevice.DeviceName);
                Assert.Equal(41500, oDevice.DataPort);
            }
            Directory.Delete(strDir, true);
        }

        // The search properties dialog shows whole seconds; a stored time it does not list (here the shortest one,
        // 500 ms) is kept when the dialog is closed with OK.
        [Fact]
        public void DiscoveryPropertiesDialog_KeepsASearchTimeItDoesNotList()
        {
            string strDir;
            TestPlugInModule oModule = NewProject(out strDir);
            DeviceManager oDeviceManager = oModule.Active.DeviceManager;
            Device_NetworkDiscoveryProperties oSearch = oDeviceManager.NetworkDiscoveryProperties;
            oSearch.DeviceNetwork_Search_TTL = 1;
            // Milliseconds, as the comment above gives for this value.
            oSearch.DeviceNetwork_Search_Time = 500;
            Timer oTimer = WhenShown<Device_NetworkDiscoveryProperties_Dlg>(d =>
            {
                // If clicking OK throws FormatException, the dialog is closed with Cancel, so the
                // modal call still returns and the test does not hang.
                try { Field<Button>(d, "m_oBtnOKClose").PerformClick(); }
                catch (FormatException) { d.DialogResult = DialogResult.Cancel; }
            });
            Assert.True(oDeviceManager.NetworkDiscovery_ChangeProperties());
            oTimer.Dispose();
            // The 500 ms must still be stored after OK.
            Assert.Equal(500, oSearch.DeviceNetwork_Search_Time);
            Directory.Delete(strDir, true);
        }
    }
}
