using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;
using V0102 = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0102;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    /// <summary>
    /// The V0102 device plug-in as Base uses it: loaded by assembly name, device and data list made by
    /// its IDevice_PlugInManager.
    /// </summary>
    public class V0102Tests : IDisposable
    {
        /// <summary>
        /// The trailing separator is required because the tests and TestSequenz build paths by
        /// plain concatenation, as in m_strFolder + itfList.SequenzDataListFile_Name.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "v0102tests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public V0102Tests()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            // Cleanup is best effort: a file still held open would otherwise fail a test that
            // already passed.
            try { Directory.Delete(m_strFolder, true); } catch { }
        }

        /// <summary>
        /// Returns a JPEG of the given size filled with oColor, except the left quarter, which is
        /// white. For 32 by 24 that is columns 0 to 7, so pixel checks can tell whether the image
        /// was mirrored.
        /// </summary>
        internal static byte[] Jpeg(int iWidth, int iHeight, Color oColor)
        {
            using (Bitmap oBitmap = new Bitmap(iWidth, iHeight))
            using (Graphics oGraphics = Graphics.FromImage(oBitmap))
            using (MemoryStream oStream = new MemoryStream())
            {
                oGraphics.Clear(oColor);
                oGraphics.FillRectangle(Brushes.White, 0, 0, iWidth / 4, iHeight);   // marker on the left
                oBitmap.Save(oStream, ImageFormat.Jpeg);
                return oStream.ToArray();
            }
        }

        [Fact]
        public void DecodeData_FrameSplitOverTwoTelegramsIsKeptUntilComplete_TimesAndTriggersFollowFrames()
        {
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0102");
            IDevice itfDevice = itfManager.CreateDevice();
            ISequenzDataList itfList = itfManager.CreateSequenceDataList();
            Assert.True(itfDevice.InitializeDevice(new TestSequenz(m_strFolder), itfList, null, null, null));

            DateTime oTrigger = new DateTime(2026, 12, 13, 22, 0, 0, DateTimeKind.Local);
            byte[][] baaFrames = new byte[3][];
            for (int i = 0; i < 3; i++)
                baaFrames[i] = Frame(i, oTrigger.AddMilliseconds(-40 + 20 * i), TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(-40 + 20 * i), 32, 24, 2, Jpeg(32, 24, Color.Blue), i & 1, 5);
            byte[] baAll = baaFrames.SelectMany(b => b).ToArray();
            // The cut lands 10 bytes into the third frame, so the first call can decode only two
            // frames and must keep the remaining bytes.
            int iSplit = baaFrames[0].Length + baaFrames[1].Length + 10;

            // an AUTODT reply ending inside the third frame, then a -MAUTODT message with the rest
            Assert.True(itfList.AppendData(Telegram("-UAUTODT", baAll.Take(iSplit).ToArray())));
            // Two frames are decoded; the 10-byte start of frame 2 is held back rather than
            // dropped or decoded early.
            Assert.Equal(2, itfList.Count);
            ((V0102.Device_Device)itfDevice).RecordDataReceived_Raise(this, Telegram("-MAUTODT", baAll.Skip(iSplit).ToArray()));
            // The -MAUTODT message is passed through the device's receive path, which appends it
            // to the held bytes and completes frame 2.
            Assert.Equal(3, itfList.Count);

            V0102.Device_SequenzData oLast = (V0102.Device_SequenzData)itfList[2];
            Assert.Equal(2L, oLast.Counter);
            // Frame was given 5 as its last argument, and that value is expected back as the
            // second IO entry.
            Assert.Equal(5, (int)((ISequenzData_IOData)oLast.IOList[1]).Value);
            // Pixel (16,12) lies in the blue area, right of the white quarter.
            using (Bitmap oImage = oLast.Image)
                Assert.True(oImage.GetPixel(16, 12).B > 200 && oImage.GetPixel(16, 12).R < 60);
            // the display setting mirrors the image and tells the views
            bool bStyleChanged = false;
            itfList.DisplayStyleChanged += (s, e) => bStyleChanged = true;
            // After an X flip the white quarter moves to columns 24 to 31, so pixel 30 reads white
            // and pixel 1 reads blue.
            itfList.DisplayImage_Process = eImageProcess.RotateNoneFlipX;
            Assert.True(bStyleChanged);
            using (Bitmap oImage = oLast.Image)
                Assert.True(oImage.GetPixel(30, 12).R > 200 && oImage.GetPixel(1, 12).R < 60);
            // The frames start at -40, -20 and 0 ms from the trigger, so the earliest time is
            // trigger minus 40 ms, and all three share the single trigger time.
            Assert.Equal(oTrigger.AddMilliseconds(-40), itfList.GetMinTime());
            Assert.Equal(new ArrayList { oTrigger }, itfList.GetSequenzData_TriggerTimes());
            // -15 ms falls after frame 1 at -20 ms and before frame 2 at 0 ms, so frame 1 with
            // counter 1 is expected.
            Assert.Equal(1L, ((ISequenzData)itfList.GetSequenzData(oTrigger.AddMilliseconds(-15))).Counter);
            // The ninth Frame argument was i & 1, giving 0, 1, 0 for the three frames, read back
            // here as IO list 0.
            Assert.Equal(new ArrayList { 0, 1, 0 }, ((Interfaces.V0101.ISequenzDataList_V0101)itfList).GetSequenzData_IOList_IntValues(0));
        }

        [Fact]
        public void DecodeData_MalformedRecordIsRefused_WholeFileAndRawPayloadDecode()
        {
            ISequenzDataList itfList = LoadPlugInManager("V0102").CreateSequenceDataList();
            V0102.Device_SequenzDataList oList = (V0102.Device_SequenzDataList)itfList;
            byte[] baFrame = Frame(1, DateTime.Now, TimeSpan.FromMilliseconds(20), TimeSpan.Zero, 32, 24, 2, Jpeg(8, 8, Color.White));

            // R too small for a record
            Assert.False(oList.DecodeData(new byte[] { 8, 0, 0, 0, 1, 2, 3, 4 }, false));
            // R disagrees with N and J
            byte[] baBad = (byte[])baFrame.Clone();
            // Changing one byte of a copy of a valid frame makes its sizes disagree, so AppendData
            // must refuse it and leave the list empty.
            baBad[48] = 1;
            Assert.False(itfList.AppendData(baBad));
            Assert.Empty(itfList);

            // a raw payload, and a .sbor holding two AUTODT telegrams back to back
            Assert.True(itfList.AppendData(baFrame));
            // Two telegrams concatenated are split and both decoded, giving 3 frames together with
            // the raw one before.
            Assert.True(itfList.AppendData(Telegram("-UAUTODT", baFrame).Concat(Telegram("-UAUTODT", baFrame)).ToArray()));
            Assert.Equal(3, itfList.Count);
            // SetData replaces the content, and so does live decoding
            Assert.True(itfList.SetData(baFrame));
            Assert.Single(itfList);
            // Decoding with the second argument true replaces the content: only the new frame,
            // counter 9, remains.
            Assert.True(oList.DecodeData(Telegram("-MLIVEDT", Frame(9, DateTime.Now, TimeSpan.FromMilliseconds(20), TimeSpan.Zero, 32, 24, 2, Jpeg(8, 8, Color.White))), true));
            Assert.Equal(9L, ((ISequenzData)itfList[0]).Counter);
            Assert.Single(itfList);
        }

        /// <summary>A device stand-in on 127.0.0.52 (free ports) and a V0102 device online with it.</summary>
        private V0102.Device_Device Online(out SboxDevice.SboxDeviceStandIn oStandIn, ISequenzDataList itfRecordList)
        {
            oStandIn = new SboxDevice.SboxDeviceStandIn(new SboxDevice.SboxDeviceOptions
            {
                Address = IPAddress.Parse("127.0.0.52"), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0,
                DeviceName = "Cam A", Password = "sbox", ApplicationVersion = new Version(1, 2, 0, 0), ScriptFiles = false
            });
            oStandIn.Start();
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0102");
            V0102.Device_Device oDevice = (V0102.Device_Device)itfManager.CreateDevice();
            oDevice.DeviceNetwork_Address = oStandIn.Address.ToString();
            oDevice.DeviceNetwork_DataPort = oStandIn.DataPort;
            oDevice.DeviceNetwork_MessagePort = oStandIn.MessagePort;
            // A null record list is replaced by a fresh one from the same manager.
            Assert.True(oDevice.InitializeDevice(new TestSequenz(m_strFolder), itfRecordList ?? itfManager.CreateSequenceDataList(), null, null, null));
            // the password as Base sends it: the md5-crypt string
            Assert.True(oDevice.SetDeviceOnline(Encoding.ASCII.GetBytes(SboxDevice.Md5Crypt.Crypt("sbox")), eSynchronisationType.OverrideInPlugIn, null, 0));
            Assert.True(oDevice.DeviceOnline);
            return oDevice;
        }

        /// <summary>
        /// Polls every 20 ms until the condition holds and fails the test after iMilliseconds. A
        /// condition already true returns at once without sleeping.
        /// </summary>
        private static void WaitFor(Func<bool> fCondition, int iMilliseconds = 10000)
        {
            DateTime oEnd = DateTime.Now.AddMilliseconds(iMilliseconds);
            while (!fCondition())
            {
                Assert.True(DateTime.Now < oEnd, "timed out");
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void Live_StandInFramesDecodeIntoLiveList_ViewerSwitchesLiveOnAndOff()
        {
            SboxDevice.SboxDeviceStandIn oStandIn;
            V0102.Device_Device oDevice = Online(out oStandIn, null);
            try
            {
                object oViewer = new object();
                Assert.False(oStandIn.LiveOn);
                oDevice.LiveModeAutomatic_AddViewer(oViewer);
                Assert.True(oStandIn.LiveOn);

                // wait until a frame the stand-in pushed after the first one is shown
                ISequenzDataList itfLive = oDevice.Live_SequenzDataList;
                // Requiring at least two frames sent, yet one list entry showing the latest
                // counter, checks that each new live frame replaces the previous one.
                WaitFor(() => oStandIn.LiveFramesSent >= 2 && itfLive.Count == 1
                    && ((V0102.Device_SequenzData)itfLive[0]).Counter == oStandIn.LastLiveFrameCounter);
                V0102.Device_SequenzData oData = (V0102.Device_SequenzData)itfLive[0];
                using (Bitmap oImage = oData.Image)
                {
                    // ImageFormat carries the width in its low 16 bits and the height in the high
                    // 16 bits, and both must match the decoded image.
                    Assert.Equal((int)(oData.ImageFormat & 0xFFFF), oImage.Width);
                    Assert.Equal((int)(oData.ImageFormat >> 16), oImage.Height);
                }
                Assert.True(Math.Abs((oData.Time - DateTime.Now).TotalSeconds) < 60);

                oDevice.LiveModeAutomatic_RemoveViewer(oViewer);
                Assert.False(oStandIn.LiveOn);
            }
            finally
            {
                oDevice.SetDeviceOffline(null, 0);
                oStandIn.Dispose();
            }
        }

        [Fact]
        public void Record_StandInRecordingDownloadsIntoSbovFile_AndReloadsAfterSave()
        {
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0102");
            ISequenzDataList itfList = itfManager.CreateSequenceDataList();
            SboxDevice.SboxDeviceStandIn oStandIn;
            V0102.Device_Device oDevice = Online(out oStandIn, itfList);
            try
            {
                // File usage is switched on before recording, so downloaded frames are written to
                // a data file whose name the list reports.
                Assert.True(itfList.SequenzDataListFile_SetUsage(true, false));
                ManualResetEvent oDownloaded = new ManualResetEvent(false);
                // The handler is attached before the download starts so a fast completion cannot
                // be missed.
                oDevice.RecordDownloadData_Ready += (s, e) => oDownloaded.Set();

                // AUTOIN, AUTOON; the stand-in records RecordDuration ms and reports through -MAUTOST
                Assert.True(oDevice.InitializeRecord(eDevice_RecordMode.Immediate, IPAddress.Loopback));
                Assert.True(oDevice.StartRecord(eDevice_RecordMode.Immediate));
                // RecordDownloadData is called only once the status reports data available.
                WaitFor(() => oDevice.RecordStatus_V0101 == Interfaces.V0101.eDevice_RecordStatus_V0101.Ready_DataAvailable);
                Assert.True(oDevice.RecordDownloadData());
                Assert.True(oDownloaded.WaitOne(10000));

                Assert.True(oStandIn.RecordedFrameCount > 1);
                Assert.Equal(oStandIn.RecordedFrameCount, itfList.Count);
                Assert.True(File.Exists(m_strFolder + itfList.SequenzDataListFile_Name));
                long lCounter = -1;
                // Every frame must point into the data file, and counters must rise strictly with
                // no duplicates.
                foreach (V0102.Device_SequenzData oData in itfList)
                {
                    Assert.True(oData.ImageInDataFile_StartPos >= 0);
                    Assert.True(oData.Counter > lCounter);
                    lCounter = oData.Counter;
                }

                // the project is saved with BinaryFormatter and loaded into a new sequence
                MemoryStream oSaved = new MemoryStream();
                new BinaryFormatter().Serialize(oSaved, itfList);
                // The data file is closed after serialising so that the loaded list can open it
                // again.
                itfList.SequenzDataListFile_Close();
                oSaved.Position = 0;
                ISequenzDataList itfLoaded = (ISequenzDataList)new BinaryFormatter().Deserialize(oSaved);
                // The loaded list must be initialised with the same folder before its images can
                // be read from the file.
                Assert.True(itfLoaded.Initialize(new TestSequenz(m_strFolder), oDevice));
                Assert.Equal(itfList.Count, itfLoaded.Count);
                V0102.Device_SequenzData oLast = (V0102.Device_SequenzData)itfLoaded[itfLoaded.Count - 1];
                using (Bitmap oImage = oLast.Image)
                    Assert.Equal((int)(oLast.ImageFormat & 0xFFFF), oImage.Width);
                itfLoaded.SequenzDataListFile_Close();
            }
            finally
            {
                oDevice.SetDeviceOffline(null, 0);
                oStandIn.Dispose();
            }
        }

        [Fact]
        public void Parameters_WrittenAndReadBackThroughStandIn_OutOfRangeIsNotTaken()
        {
            SboxDevice.SboxDeviceStandIn oStandIn;
            V0102.Device_Device oDevice = Online(out oStandIn, null);
            try
            {
                V0102.Device_ParameterList oList = oDevice.Device_Parameters_Typed;
                // Min/Max came from the device with the PARAM_ records read at going online
                Assert.Equal((int)oStandIn.GetParameter(0x2306), oList.FrameRate_Max);

                oList.FrameRate = 25;
                Assert.True(oList.SendAllParameter());
                Assert.Equal(25L, oStandIn.GetParameter(0x2304));
                oList.FrameRate = 3;
                Assert.True(oList.RequestAllParameter());
                Assert.Equal(25, oList.FrameRate);

                // a frame rate above FrameRate_Max is not taken and never reaches the device
                oList.FrameRate = oList.FrameRate_Max + 1000;
                Assert.Equal(oList.FrameRate_Max, oList.FrameRate);
                Assert.True(oList.SendAllParameter());
                Assert.Equal((long)oList.FrameRate_Max, oStandIn.GetParameter(0x2304));
            }
            finally
            {
                oDevice.SetDeviceOffline(null, 0);
                oStandIn.Dispose();
            }
        }

        [Fact]
        public void ChangeNetworkSettings_StaticAddressWithMaskAndGateway_OkStoresMaskAndGateway()
        {
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0102");
            V0102.Device_Device oDevice = (V0102.Device_Device)itfManager.CreateDevice();
            Assert.True(oDevice.InitializeDevice(new TestSequenz(m_strFolder), itfManager.CreateSequenceDataList(), null, null, null));
            // The dialog is disposed before the assertions, so mask and gateway must already be
            // stored on the device.
            using (V0102.Device_ChangeNetworkSettings_Dlg oDlg = new V0102.Device_ChangeNetworkSettings_Dlg(oDevice))
            {
                EnterStaticAddress(oDlg, "127.0.0.54");
            }
            Assert.Equal("255.255.255.0", oDevice.DeviceNetwork_Mask);
            Assert.Equal("127.0.0.1", oDevice.DeviceNetwork_Gateway);
        }
    }

    /// <summary>
    /// Stands in for Base's SingleSequenz where a test needs only its folders (project, family, temp).
    /// </summary>
    internal class TestSequenz : ISingleSequenz
    {
        private readonly string m_strFolder;
        public TestSequenz(string strFolder) { m_strFolder = strFolder; }
        public string ProjectPath { get { return m_strFolder; } }
        /// <summary>
        /// The family path is the test's base directory with a separator added.
        /// </summary>
        public string FamilyPath { get { return AppDomain.CurrentDomain.BaseDirectory + Path.DirectorySeparatorChar; } }
        public string TempFileFolderPath { get { return m_strFolder + "tmp" + Path.DirectorySeparatorChar; } }
        public bool UseTempFileFolder { get { return false; } }
        public IDevice_PlugInManager Device_PlugInManager { get { return null; } }
        public IDevice Device { get { return null; } }
        public ISequenzDataList SequenzDataList { get { return null; } }
        public bool ModifiedFlag { get; set; }
        /// <summary>
        /// Handlers are accepted and discarded, so these events never fire.
        /// </summary>
        public event EventHandler DataChanged { add { } remove { } }
        public event DisplayData DisplayRecordData { add { } remove { } }
        public event DisplayData DisplayLiveData { add { } remove { } }
        public bool CreateHelpSupport(string strHelpLinkPath, string strHelpFilesPath) { return false; }
        public object HelpDelegate { get { return null; } }
        public void AddHelpSupport(object oObject) { }
        /// <summary>
        /// HelpHost and Translation_Host return this instance itself.
        /// </summary>
        public IHelp_Host HelpHost { get { return this; } }
        /// <summary>
        /// Returns true only when the translation file exists.
        /// </summary>
        public bool CreateTranslationSupport(string strTranslationPath) { return File.Exists(strTranslationPath); }
        public event EventHandler LanguageChanged { add { } remove { } }
        public string Language { get; set; }
        /// <summary>
        /// Translate returns the ID or the default unchanged, so any text the plug-in shows stays
        /// untranslated.
        /// </summary>
        public string Translate(string strID) { return strID; }
        public string Translate(string strID, string strDefault) { return strDefault; }
        public ITranslation_Host Translation_Host { get { return this; } }
        /// <summary>
        /// The clone shares only the folder; ModifiedFlag and Language start fresh.
        /// </summary>
        public object Clone() { return new TestSequenz(m_strFolder); }
    }
}
