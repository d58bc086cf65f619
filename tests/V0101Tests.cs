/*
 * Tests for the V0101 device classes: they build small JPEG frames and place them either in a
 * .sbov data file or in telegram payloads, then hand them to a Device_SequenzDataList and check
 * counters, times, IO values and decoded image widths. Each test instance creates its own temp
 * folder in the constructor, and xUnit calls Dispose after every test to remove it.
 * FakeSingleSequenz gives that folder to the list and device as project, family and temp path.
 * Jpeg paints a solid bitmap of a chosen size, so a decoded width shows which frame was read.
 */
extern alias V0101asm;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;
using V0101 = V0101asm::Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    /// <summary>
    /// The V0101 device plug-in: the classes the plug-in module imports recordings with, and a device
    /// made by its Device_PlugInManager.
    /// </summary>
    public class V0101Tests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no hyphens) keeps parallel or repeated runs apart;
        /// the trailing separator matters because file paths are later built with plain string
        /// concatenation.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "v0101tests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public V0101Tests()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so a file still held open cannot turn a passing test
            // into a failure.
            try { Directory.Delete(m_strFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// The .sbov import path of PlugInModule_SBOX_M.Import_Worker: a list over the copied file,
        /// one Device_SequenzData(list) per JPEG with its position in the file, Add; then the
        /// archive's initialization opens the file and each frame shows its own image.
        /// </summary>
        [Fact]
        public void SbovImport_FramesReadTheirImagesFromTheDataFile()
        {
            // Distinct widths let each frame's decoded image be matched to the entry that points
            // at it.
            int[] iaWidths = { 40, 48, 56 };
            long[] laStart = new long[3];
            long[] laLength = new long[3];
            using (FileStream oFile = File.Create(m_strFolder + "Import_0.sbov"))
            {
                for (int i = 0; i < 3; i++)
                {
                    byte[] baJpeg = Jpeg(iaWidths[i], 30);
                    // The JPEGs are written back to back, so frame i starts at the sum of the
                    // earlier lengths; the second frame, for example, starts right after the first
                    // frame's bytes.
                    laStart[i] = oFile.Position;
                    laLength[i] = baJpeg.Length;
                    oFile.Write(baJpeg, 0, baJpeg.Length);
                }
            }

            V0101.Device_PlugInManager oManager = new V0101.Device_PlugInManager();
            V0101.Device_Device oDevice = new V0101.Device_Device();
            // The list is given only the file name; the folder comes later from FakeSingleSequenz
            // during Initialize.
            V0101.Device_SequenzDataList oList = new V0101.Device_SequenzDataList("Import_0.sbov");
            for (int i = 0; i < 3; i++)
            {
                V0101.Device_SequenzData oData = new V0101.Device_SequenzData(oList);
                oData.ImageInDataFile_StartPos = laStart[i];
                oData.ImageInDataFile_Length = laLength[i];
                oData.ImageFormat = 0x03;
                oData.Counter = i;
                // Frame i starts at i*1000 ticks and lasts 100 ticks, so the spans are 0–100,
                // 1000–1100 and 2000–2100.
                oData.Time = new DateTime(i * 1000);
                oData.TimeSpan_Duration = new TimeSpan(100);
                oList.Add(oData);
            }

            FakeSingleSequenz oSingleSequenz = new FakeSingleSequenz(m_strFolder, oManager, oDevice, oList);
            // The list is initialized before the device, with the same fake sequence passed to
            // both.
            Assert.True(oList.Initialize(oSingleSequenz, oDevice));
            Assert.True(oDevice.InitializeDevice(oSingleSequenz, oList, null, null, null));

            Assert.Equal(3, oList.Count);
            // The reported project file is the full path, folder plus name, so it can be copied or
            // archived with the project.
            Assert.Contains(m_strFolder + "Import_0.sbov", oList.GetProjectFiles().Cast<string>());
            for (int i = 0; i < 3; i++)
            {
                // The lookup time i*1000+50 lies inside frame i's span; for the second frame it is
                // 1050 ticks.
                ISequenzData_Image itfImage = oList.GetSequenzData(new DateTime(i * 1000 + 50)) as ISequenzData_Image;
                using (Bitmap oImage = itfImage.Image)
                    Assert.Equal(iaWidths[i], oImage.Width);
            }
            // The list is released before the test's Dispose deletes the folder that holds its
            // data file.
            oList.Dispose();
        }

        /// <summary>
        /// Record data comes as whole -MAUTODT telegrams (or AUTODT payloads) holding frame records;
        /// a record cut at a telegram's end is completed by the next call, and an empty payload
        /// (end of the recording) reports no data.
        /// </summary>
        [Fact]
        public void AppendData_DecodesFramesAcrossTelegrams()
        {
            V0101.Device_SequenzDataList oList = new V0101.Device_SequenzDataList();
            DateTime oTime = new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Local);
            // The trailing 0, 1, 0 line up with the three IO entries asserted below, where entry 1
            // must read 1; the second frame carries none.
            byte[] baFrame1 = Frame(7, oTime, TimeSpan.FromMilliseconds(40), TimeSpan.FromMilliseconds(-200), 64, 32, 80, Jpeg(64, 32), 0, 1, 0);
            byte[] baFrame2 = Frame(8, oTime.AddMilliseconds(40), TimeSpan.FromMilliseconds(40), TimeSpan.FromMilliseconds(-200), 72, 32, 80, Jpeg(72, 32));
            byte[] baBoth = new byte[baFrame1.Length + baFrame2.Length];
            baFrame1.CopyTo(baBoth, 0);
            baFrame2.CopyTo(baBoth, baFrame1.Length);
            // The cut falls 20 bytes into the second frame, so the first telegram holds frame 1
            // whole plus the start of frame 2. The count is therefore 1 after the first call and 2
            // once the rest arrives.
            int iCut = baFrame1.Length + 20;

            Assert.True(oList.AppendData(Telegram("-MAUTODT", baBoth.Take(iCut).ToArray())));
            Assert.Equal(1, oList.Count);
            Assert.True(oList.AppendData(Telegram("-MAUTODT", baBoth.Skip(iCut).ToArray())));
            Assert.Equal(2, oList.Count);
            // An empty payload returns false and adds no frame.
            Assert.False(oList.AppendData(new byte[0]));

            // The indexer yields the interface type, so the entries are cast to read
            // V0101-specific properties.
            V0101.Device_SequenzData oFirst = (V0101.Device_SequenzData)oList[0];
            V0101.Device_SequenzData oSecond = (V0101.Device_SequenzData)oList[1];
            Assert.Equal(7, oFirst.Counter);
            Assert.Equal(oTime, oFirst.Time);
            Assert.Equal(TimeSpan.FromMilliseconds(-200), oFirst.TimeSpan_TimeToTrigger);
            Assert.Equal(3, oFirst.IOList.Count);
            Assert.Equal(1, Convert.ToInt32(((ISequenzData_IOData)oFirst.IOList[1]).Value));
            Assert.Equal(8, oSecond.Counter);
            // Image returns a bitmap that the caller disposes.
            using (Bitmap oImage = oSecond.Image)
                Assert.Equal(72, oImage.Width);
            oList.Dispose();
        }

        internal static byte[] Jpeg(int iWidth, int iHeight)
        {
            using (Bitmap oBitmap = new Bitmap(iWidth, iHeight))
            using (MemoryStream oStream = new MemoryStream())
            {
                // The Graphics object is disposed before Save so the fill is complete when the
                // bitmap is encoded.
                using (Graphics oGraphics = Graphics.FromImage(oBitmap))
                    oGraphics.Clear(Color.DarkBlue);
                oBitmap.Save(oStream, ImageFormat.Jpeg);
                // ToArray copies the whole written stream regardless of the current position.
                return oStream.ToArray();
            }
        }
    }

    /// <summary>
    /// The single sequence a device plug-in is initialized with (Base's SingleSequenz needs the whole
    /// module): project folder, family folder, and no help or translation host.
    /// </summary>
    internal sealed class FakeSingleSequenz : ISingleSequenz
    {
        private readonly string m_strFolder;
        private readonly IDevice_PlugInManager m_itfManager;
        private readonly IDevice m_itfDevice;
        private readonly ISequenzDataList m_itfList;

        /// <summary>
        /// All three path properties return this one folder, so relative file names in the list
        /// resolve inside the test's temp directory.
        /// </summary>
        public FakeSingleSequenz(string strFolder, IDevice_PlugInManager itfManager, IDevice itfDevice, ISequenzDataList itfList)
        {
            m_strFolder = strFolder;
            m_itfManager = itfManager;
            m_itfDevice = itfDevice;
            m_itfList = itfList;
        }

        public IDevice_PlugInManager Device_PlugInManager { get { return m_itfManager; } }
        public IDevice Device { get { return m_itfDevice; } }
        public ISequenzDataList SequenzDataList { get { return m_itfList; } }
        public string ProjectPath { get { return m_strFolder; } }
        public string FamilyPath { get { return m_strFolder; } }
        public string TempFileFolderPath { get { return m_strFolder; } }
        /// <summary>
        /// Returning false keeps data files in the project folder rather than a separate temp
        /// location.
        /// </summary>
        public bool UseTempFileFolder { get { return false; } }
        public bool ModifiedFlag { get; set; }
        /// <summary>
        /// These event accessors ignore subscribers, so handlers attached by the device are never
        /// called.
        /// </summary>
        public event EventHandler DataChanged { add { } remove { } }
        public event DisplayData DisplayRecordData { add { } remove { } }
        public event DisplayData DisplayLiveData { add { } remove { } }
        public bool CreateHelpSupport(string strHelpLinkPath, string strHelpFilesPath) { return false; }
        public object HelpDelegate { get { return null; } }
        public void AddHelpSupport(object oObject) { }
        public IHelp_Host HelpHost { get { return null; } }
        public bool CreateTranslationSupport(string strTranslationPath) { return false; }
        public event EventHandler LanguageChanged { add { } remove { } }
        public string Language { get; set; }
        public string Translate(string strID) { return null; }
        /// <summary>
        /// With no translation host, the caller's default text is handed back unchanged; the
        /// one-argument overload returns null.
        /// </summary>
        public string Translate(string strID, string strDefault) { return strDefault; }
        public ITranslation_Host Translation_Host { get { return null; } }
        /// <summary>
        /// Clone returns this same instance, so any changes made through a clone also affect the
        /// original.
        /// </summary>
        public object Clone() { return this; }
    }
}
