/*
 * Tests the V0100 device plug-in by loading it by assembly name and letting its
 * IDevice_PlugInManager make the device and the sequence data list. They then either talk to a
 * SboxDeviceStandIn on its own loopback address or push hand-built telegrams into the device's
 * event-raising methods. Each device test calls InitializeDevice with a TestSequenz rooted in the
 * per-instance temp folder and sets address and ports before opening. Recording, download and
 * close follow that. Waits poll against deadlines because status and data arrive on other threads
 * or through the message loop. Byte offsets used here follow the TestSupport.Frame and
 * TestSupport.Telegram layouts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using static Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests.TestSupport;
using V0100 = Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0100;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    /// <summary>
    /// The V0100 device plug-in as Base uses it: loaded by assembly name, device and data list made by
    /// its IDevice_PlugInManager. Frames are built per the shared frame layout (TestSupport.Frame).
    /// </summary>
    public class V0100Tests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder. The
        /// trailing separator lets a file name be appended directly, as the project-file check
        /// below does.
        /// </summary>
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "v0100tests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public V0100Tests()
        {
            // Created before any test body runs, because TestSequenz is rooted here and the list's
            // .sbov file is written into it.
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            // Errors are swallowed so that a failing delete, for example of a file still held
            // open, does not turn teardown into a test failure.
            try { Directory.Delete(m_strFolder, true); } catch { }
        }

        [Fact]
        public void Connect_ReadsParameters_AndOpenedLiveViewShowsLiveFrame()
        {
            SboxDeviceOptions oOptions = new SboxDeviceOptions
            {
                Address = IPAddress.Parse("127.0.0.31"), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0,
                ApplicationVersion = new Version(1, 0, 0, 0), Password = "sbox", ScriptFiles = false
            };
            using (SboxDeviceStandIn oStandIn = new SboxDeviceStandIn(oOptions))
            {
                oStandIn.Start();
                // Loading by name through reflection covers the same path the host uses to find
                // the plug-in.
                IDevice_PlugInManager itfManager = LoadPlugInManager("V0100");
                V0100.Device_Device oDevice = (V0100.Device_Device)itfManager.CreateDevice();
                // The three nulls leave the optional collaborators unset, which the checks in this
                // test do not need.
                Assert.True(oDevice.InitializeDevice(new TestSequenz(m_strFolder), itfManager.CreateSequenceDataList(), null, null, null));
                // the device's own network properties, as the caller sets them
                oDevice.DeviceNetwork_Address = oStandIn.Address.ToString();
                oDevice.DeviceNetwork_DataPort = oStandIn.DataPort;
                oDevice.DeviceNetwork_MessagePort = oStandIn.MessagePort;
                // The finally block runs CloseDevicePlugIn even when an assertion throws, so the
                // device's connections do not outlast the test.
                try
                {
                    // a wrong password is refused with 11 11
                    SecurityException oRefused = Assert.Throws<SecurityException>(() => oDevice.OpenDevicePlugIn(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("falsch")), null, 0));
                    // IsInvalidPassword separates a refused password from other security failures.
                    // The device stays offline, so the next open starts from a closed state.
                    Assert.True(oRefused.IsInvalidPassword);
                    Assert.False(oDevice.DeviceOnline);

                    // The password goes over as the ASCII bytes of Md5Crypt.Crypt applied to the
                    // clear text, the same form the refused attempt used.
                    Assert.True(oDevice.OpenDevicePlugIn(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("sbox")), null, 0));
                    Assert.Equal(eDevice_DeviceStatus.OK_Online, oDevice.DeviceStatus);
                    Assert.Equal(eDevice_RecordStatus.Ready_NoDataAvailable, oDevice.RecordStatus);
                    // PARAM_ (frame rate 0x2304, exposure 0x2301) and NETDAT as the device holds them
                    Assert.Equal(oStandIn.GetParameter(0x2304), (long)oDevice.Device_Parameters_Typed.FrameRate);
                    // Parameters are cast to long because the SboxDeviceStandIn reports them as
                    // long.
                    Assert.Equal(oStandIn.GetParameter(0x2301), (long)oDevice.Device_Parameters_Typed.ExposureTime);
                    // The name comes from the device during open; it is not set by the test.
                    Assert.Equal(oStandIn.DeviceName, oDevice.DeviceName);

                    // opening the live view registers a viewer: LIVEON, then -MLIVEDT frames are shown
                    using (Form oForm = new Form())
                    {
                        // The live view is registered only once the control is placed on a shown
                        // form; the check of LiveOn below depends on that.
                        Control oLiveCtrl = oDevice.GetNewLiveCtrl();
                        oForm.Controls.Add(oLiveCtrl);
                        oForm.Show();
                        // The private status list is read by reflection. The second cell of its
                        // first row holds the counter of the frame on display.
                        ListView oStatus = (ListView)typeof(V0100.Device_LiveCtrl).GetField("m_oLstVStatus", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oLiveCtrl);
                        DateTime oDeadline = DateTime.Now.AddSeconds(10);
                        // DoEvents pumps the message loop so the control can fill its list on the
                        // UI thread. The loop ends once the first row has two cells or after 10 s.
                        while (DateTime.Now < oDeadline && (oStatus.Items.Count == 0 || oStatus.Items[0].SubItems.Count < 2))
                        {
                            Application.DoEvents();
                            Thread.Sleep(20);
                        }
                        Assert.True(oStandIn.LiveOn);
                        Assert.NotEmpty(oStatus.Items);
                        // Frames keep arriving between reads, so the test only checks an order:
                        // shown counter ≤ the counter at index 0 of Live_SequenzDataList ≤ the
                        // device's last sent counter. For example, 4, 5, 6 passes.
                        long lShown = long.Parse(oStatus.Items[0].SubItems[1].Text);
                        V0100.Device_SequenzData oFrame = (V0100.Device_SequenzData)oDevice.Live_SequenzDataList[0];
                        Assert.InRange(lShown, 0, oFrame.Counter);
                        Assert.InRange(oFrame.Counter, 0, oStandIn.LastLiveFrameCounter);
                        // ImageFormat packs the width in the low 16 bits and the height in the
                        // high 16, as Frame writes iWidth | iHeight << 16. For 640×480 the value
                        // is 31457920, which decodes back to 640×480.
                        using (Bitmap oImage = oFrame.Image)
                            Assert.Equal(new Size((int)(oFrame.ImageFormat & 0xFFFF), (int)(oFrame.ImageFormat >> 16)), oImage.Size);
                    }
                    // closing the view removes the viewer: LIVEOF
                    Assert.False(oStandIn.LiveOn);
                }
                finally
                {
                    // Closing also logs the plug-in out, which the check after the try confirms.
                    oDevice.CloseDevicePlugIn(null, 0);
                }
                // This sits outside the try, so it runs only after a close that did not throw.
                Assert.False(oStandIn.LoggedIn);
            }
        }

        [Fact]
        public void Record_AutostMessagesDriveRecordStatus_AndDownloadFillsRecordList()
        {
            SboxDeviceOptions oOptions = new SboxDeviceOptions
            {
                Address = IPAddress.Parse("127.0.0.32"), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0,
                ApplicationVersion = new Version(1, 0, 0, 0), Password = "sbox", ScriptFiles = false
            };
            using (SboxDeviceStandIn oStandIn = new SboxDeviceStandIn(oOptions))
            {
                oStandIn.Start();
                IDevice_PlugInManager itfManager = LoadPlugInManager("V0100");
                IDevice itfDevice = itfManager.CreateDevice();
                ISequenzDataList itfList = itfManager.CreateSequenceDataList();
                Assert.True(itfDevice.InitializeDevice(new TestSequenz(m_strFolder), itfList, null, null, null));
                // This turns on the list's backing file; its stream length is checked after the
                // download.
                Assert.True(itfList.SequenzDataListFile_SetUsage(true, false));
                itfDevice.DeviceNetwork_Address = oStandIn.Address.ToString();
                itfDevice.DeviceNetwork_DataPort = oStandIn.DataPort;
                itfDevice.DeviceNetwork_MessagePort = oStandIn.MessagePort;
                // The list is synchronized because RecordStatusChanged may be raised off the test
                // thread while the loop reads it.
                ArrayList oaStates = ArrayList.Synchronized(new ArrayList());
                itfDevice.RecordStatusChanged += (s, e) => oaStates.Add(e.RecordStatus);
                try
                {
                    Assert.True(itfDevice.OpenDevicePlugIn(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("sbox")), null, 0));
                    // AUTOIN, AUTOON; the device reports its progress with -MAUTOST messages
                    Assert.True(itfDevice.InitializeRecord(eDevice_RecordMode.Immediate, IPAddress.Loopback));
                    Assert.True(itfDevice.StartRecord(eDevice_RecordMode.Immediate));
                    // One 10 s deadline serves all three waits in this test, so the total wait
                    // stays bounded.
                    DateTime oDeadline = DateTime.Now.AddSeconds(10);
                    while (DateTime.Now < oDeadline && !oaStates.Contains(eDevice_RecordStatus.RecordCtrl_Recording))
                        Thread.Sleep(20);
                    // The pause gives the device time to record frames, so the download below has
                    // data to compare.
                    Thread.Sleep(300);
                    // After an abort the device goes to Ready_DataAvailable, with mode Inactive
                    // and a recorded duration above zero.
                    Assert.True(itfDevice.AbortRecord());
                    while (DateTime.Now < oDeadline && itfDevice.RecordStatus != eDevice_RecordStatus.Ready_DataAvailable)
                        Thread.Sleep(20);
                    Assert.Equal(eDevice_RecordStatus.Ready_DataAvailable, itfDevice.RecordStatus);
                    Assert.Equal(eDevice_RecordMode.Inactive, itfDevice.RecordMode);
                    Assert.True(itfDevice.IsRecord_Stopped());
                    Assert.True(itfDevice.RecordStatus_RecordDuration_Used > TimeSpan.Zero);

                    // AUTODT is fetched asynchronously into the record list and its .sbov file
                    Assert.True(itfDevice.RecordDownloadData());
                    // The download runs asynchronously, so readiness is polled against the same
                    // deadline.
                    while (DateTime.Now < oDeadline && !itfDevice.IsRecordDownloadData_Ready())
                        Thread.Sleep(20);
                    Assert.True(itfDevice.IsRecordDownloadData_Ready());
                    // Every frame the device recorded ends up in the list, and its images fill the
                    // .sbov file.
                    Assert.Equal(oStandIn.RecordedFrameCount, itfList.Count);
                    Assert.True(itfList.SequenzDataListFile_Stream.Length > 0);
                    // The image is decoded from the stored bytes and disposed at once.
                    using (Bitmap oImage = ((V0100.Device_SequenzData)itfList[itfList.Count - 1]).Image)
                        Assert.NotNull(oImage);
                }
                finally
                {
                    // The plug-in is closed before the list file, and both are closed before
                    // Dispose tries to delete the folder.
                    itfDevice.CloseDevicePlugIn(null, 0);
                    itfList.SequenzDataListFile_Close();
                }
            }
        }

        [Fact]
        public void RecordData_FromAutodtReplyAndMessage_GoesIntoSbovFile_AndProjectSaveLoadKeepsIt()
        {
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0100");
            V0100.Device_Device oDevice = (V0100.Device_Device)itfManager.CreateDevice();
            // Base refuses any other application type before it initializes the device
            Assert.Equal(1u, oDevice.ApplicationTypeID);
            ISequenzDataList itfList = itfManager.CreateSequenceDataList();
            Assert.True(oDevice.InitializeDevice(new TestSequenz(m_strFolder), itfList, null, null, null));
            Assert.True(itfList.SequenzDataListFile_SetUsage(true, false));

            DateTime oTrigger = new DateTime(2026, 12, 13, 22, 0, 0, DateTimeKind.Local);
            byte[][] baaImages = { V0102Tests.Jpeg(32, 24, Color.Red), V0102Tests.Jpeg(32, 24, Color.Lime), V0102Tests.Jpeg(32, 24, Color.Blue) };
            // Builds three frames with counter i and time trigger −40 + 20·i ms (−40, −20, 0).
            // Each has duration 20 ms, an equal to-trigger span, 32×24 at quality 2, and one IO
            // value i & 1 (0, 1, 0).
            byte[] baAll = Enumerable.Range(0, 3)
                .SelectMany(i => Frame(i, oTrigger.AddMilliseconds(-40 + 20 * i), TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(-40 + 20 * i), 32, 24, 2, baaImages[i], i & 1)).ToArray();
            // Every frame holds a full JPEG, so a split 30 bytes before the end falls inside the
            // third frame's image.
            int iSplit = baAll.Length - 30;

            // a record whose IO count disagrees with its length is refused
            byte[] baBad = Frame(9, oTrigger, TimeSpan.FromMilliseconds(20), TimeSpan.Zero, 32, 24, 2, baaImages[0]);
            // Byte 48 is the low byte of the IO count. Offset 0 holds a u32 length, followed by
            // four longs, then three u32 values at 36, 40 and 44. With no IO and an image of L
            // bytes the length says 56 + L, but a count of 1 needs 68 + L.
            baBad[48] = 1;
            Assert.False(itfList.AppendData(baBad));

            // the AUTODT reply ends inside the third frame; a -MAUTODT message brings the rest
            oDevice.AutoDownloadData_Ready_Raise(this, new RequestPackageAsync_Ready_EventArgs(true, Telegram("-UAUTODT", baAll.Take(iSplit).ToArray())));
            // The AUTODT reply marks the download ready and appends the two complete frames; the
            // partial third is held back.
            Assert.True(oDevice.IsRecordDownloadData_Ready());
            Assert.Equal(2, itfList.Count);
            // The message supplies the last 30 bytes, which complete the held third frame.
            oDevice.RecordDataReceived_Raise(this, Telegram("-MAUTODT", baAll.Skip(iSplit).ToArray()));
            Assert.Equal(3, itfList.Count);

            // The first project file is the list's file inside the sequence folder.
            Assert.Equal(m_strFolder + itfList.SequenzDataListFile_Name, itfList.GetProjectFiles()[0]);
            // The file length equals the sum of the JPEG sizes, so only image bytes go into it,
            // not the record headers.
            Assert.Equal(baaImages.Sum(b => b.Length), itfList.SequenzDataListFile_Stream.Length);
            // Each frame's time minus its to-trigger span is the same instant (frame 0: T − 40 ms
            // − (−40 ms) = T), and the list reports that single trigger time.
            Assert.Equal(new ArrayList { oTrigger }, itfList.GetSequenzData_TriggerTimes());
            // −15 ms lies in frame 1's span from −20 ms to 0 ms.
            V0100.Device_SequenzData oSecond = (V0100.Device_SequenzData)itfList.GetSequenzData(oTrigger.AddMilliseconds(-15));
            Assert.Equal(1L, oSecond.Counter);
            // the live and player views cast the IO value to double
            Assert.Equal(1.0, (double)((ISequenzData_IOData)oSecond.IOList[0]).Value);

            // saving the project stores device and list together (as SingleSequenz does)
            oDevice.DeviceNetwork_Address = "127.0.0.9";
            // Device and list are serialized in one graph.
            MemoryStream oSaved = new MemoryStream();
            new BinaryFormatter().Serialize(oSaved, new object[] { oDevice, itfList });
            // The file is closed first, so the loaded list has to reopen it itself.
            itfList.SequenzDataListFile_Close();
            oSaved.Position = 0;
            object[] oaLoaded = (object[])new BinaryFormatter().Deserialize(oSaved);
            IDevice itfLoadedDevice = (IDevice)oaLoaded[0];
            ISequenzDataList itfLoaded = (ISequenzDataList)oaLoaded[1];
            // InitializeDevice reconnects the loaded pair: the address is kept, the list is linked
            // to the device, and its file is reopened.
            Assert.True(itfLoadedDevice.InitializeDevice(new TestSequenz(m_strFolder), itfLoaded, null, null, null));
            Assert.Equal("127.0.0.9", itfLoadedDevice.DeviceNetwork_Address);
            Assert.Same(itfLoaded, itfLoadedDevice.Record_SequenzDataList);
            Assert.True(itfLoaded.SequenzDataListFile_IsOpened);
            Assert.Equal(3, itfLoaded.Count);
            // Frame 2 was blue. The loose bounds allow for JPEG loss at the center pixel.
            using (Bitmap oImage = ((V0100.Device_SequenzData)itfLoaded[2]).Image)
                Assert.True(oImage.GetPixel(16, 12).B > 200 && oImage.GetPixel(16, 12).R < 60);
            itfLoaded.SequenzDataListFile_Close();
        }

        [Fact]
        public void RecordStatusMessages_HeaderSplitOverTwoWrites_AndAfterTheDeviceClosedTheMessageConnection_AreReceived()
        {
            SboxDeviceOptions oOptions = new SboxDeviceOptions
            {
                Address = IPAddress.Parse("127.0.0.33"), DataPort = 0, MessagePort = 0, DiscoveryPort = 0, ShellPort = 0,
                ApplicationVersion = new Version(1, 0, 0, 0), Password = "sbox", ScriptFiles = false
            };
            using (SboxDeviceStandIn oStandIn = new SboxDeviceStandIn(oOptions))
            {
                oStandIn.Start();
                // the message port is played here, so the test decides how the messages arrive
                TcpListener oMessagePort = new TcpListener(oStandIn.Address, 0);
                // The test plays the device's message port, so it controls how and when messages
                // arrive.
                oMessagePort.Start();
                IDevice_PlugInManager itfManager = LoadPlugInManager("V0100");
                IDevice itfDevice = itfManager.CreateDevice();
                Assert.True(itfDevice.InitializeDevice(new TestSequenz(m_strFolder), itfManager.CreateSequenceDataList(), null, null, null));
                itfDevice.DeviceNetwork_Address = oStandIn.Address.ToString();
                itfDevice.DeviceNetwork_DataPort = oStandIn.DataPort;
                // The plug-in is pointed at the test's listener, so its message connection lands
                // there.
                itfDevice.DeviceNetwork_MessagePort = ((IPEndPoint)oMessagePort.LocalEndpoint).Port;
                ArrayList oaStates = ArrayList.Synchronized(new ArrayList());
                itfDevice.RecordStatusChanged += (s, e) => oaStates.Add(e.RecordStatus);
                // The payload is 40 bytes, which makes a 70-byte telegram (26-byte header + 40 +
                // 4-byte checksum) behind a 50-byte HTTP preamble, 120 bytes in all.
                Func<eDevice_RecordStatus, byte[]> Message = eStatus =>
                {
                    MemoryStream oPayload = new MemoryStream();
                    BinaryWriter oWriter = new BinaryWriter(oPayload);
                    oWriter.Write((int)eDevice_RecordMode.Inactive); oWriter.Write((int)eStatus);
                    oWriter.Write(0); oWriter.Write(1000); oWriter.Write(5000L); oWriter.Write(0L); oWriter.Write(5000L);
                    byte[] baTelegram = Telegram("-MAUTOST", oPayload.ToArray());
                    return Encoding.ASCII.GetBytes("POST /TORNETOR_MA HTTP/1.1\r\nContent-Length: " + baTelegram.Length + "\r\n\r\n").Concat(baTelegram).ToArray();
                };
                // Polling Pending up to 5 s turns a missing connection into an assertion failure
                // instead of a blocked AcceptTcpClient.
                Func<TcpClient> Accept = () =>
                {
                    DateTime oDeadline = DateTime.Now.AddSeconds(5);
                    while (!oMessagePort.Pending() && DateTime.Now < oDeadline) Thread.Sleep(20);
                    Assert.True(oMessagePort.Pending(), "no message connection");
                    return oMessagePort.AcceptTcpClient();
                };
                // Polls the recorded states for up to 5 s and then asserts that the state arrived.
                Action<eDevice_RecordStatus> WaitFor = eStatus =>
                {
                    DateTime oDeadline = DateTime.Now.AddSeconds(5);
                    while (!oaStates.Contains(eStatus) && DateTime.Now < oDeadline) Thread.Sleep(20);
                    Assert.Contains(eStatus, oaStates.Cast<eDevice_RecordStatus>());
                };
                try
                {
                    Assert.True(itfDevice.OpenDevicePlugIn(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("sbox")), null, 0));
                    // The plug-in makes this connection during OpenDevicePlugIn.
                    using (TcpClient oConnection = Accept())
                    {
                        // the header reaches the plug-in in two parts
                        byte[] baMessage = Message(eDevice_RecordStatus.Ready_DataAvailable);
                        // The 30-byte first write ends inside the 50-byte HTTP preamble, and the
                        // 300 ms pause keeps it apart from the rest.
                        oConnection.GetStream().Write(baMessage, 0, 30);
                        Thread.Sleep(300);
                        oConnection.GetStream().Write(baMessage, 30, baMessage.Length - 30);
                        WaitFor(eDevice_RecordStatus.Ready_DataAvailable);
                    }
                    // the device closed the message connection: the plug-in connects again and goes on receiving
                    using (TcpClient oConnection = Accept())
                    {
                        // Disposing the first client closed that connection; this second accept
                        // takes the plug-in's new one.
                        byte[] baMessage = Message(eDevice_RecordStatus.Stopped);
                        oConnection.GetStream().Write(baMessage, 0, baMessage.Length);
                        WaitFor(eDevice_RecordStatus.Stopped);
                    }
                }
                finally
                {
                    // The listener is stopped after close, so the plug-in never sees its port
                    // vanish while it is still open.
                    itfDevice.CloseDevicePlugIn(null, 0);
                    oMessagePort.Stop();
                }
            }
        }

        [Fact]
        public void ChangeNetworkSettings_StaticAddressWithMaskAndGateway_OkStoresMaskAndGateway()
        {
            IDevice_PlugInManager itfManager = LoadPlugInManager("V0100");
            V0100.Device_Device oDevice = (V0100.Device_Device)itfManager.CreateDevice();
            Assert.True(oDevice.InitializeDevice(new TestSequenz(m_strFolder), itfManager.CreateSequenceDataList(), null, null, null));
            using (V0100.Device_ChangeNetworkSettings_Dlg oDlg = new V0100.Device_ChangeNetworkSettings_Dlg(oDevice))
            {
                // Fills the dialog with a static address, mask and gateway, and clicks OK.
                EnterStaticAddress(oDlg, "127.0.0.34");
            }
            // The values entered in the dialog end up on the device.
            Assert.Equal("255.255.255.0", oDevice.DeviceNetwork_Mask);
            Assert.Equal("127.0.0.1", oDevice.DeviceNetwork_Gateway);
        }

        [Fact]
        public void Histogram_DynamicScale_PaintsAnImageWhoseGrayLevelsAllStayUnderOnePercent()
        {
            // "Linear dynamisch" in the live view; a gradient of 256 gray levels, each 1/256 of the pixels
            using (V0100.Histogram_Ctrl oHistogram = new V0100.Histogram_Ctrl())
            using (Bitmap oImage = new Bitmap(256, 4))
            using (Bitmap oScreen = new Bitmap(oHistogram.Width, oHistogram.Height))
            using (Graphics oGraphics = Graphics.FromImage(oScreen))
            {
                // Each gray level x fills one 4-pixel column, so it holds 4 of 1024 pixels, 1/256
                // ≈ 0.39%, which is under one percent.
                for (int x = 0; x < 256; x++)
                    for (int y = 0; y < 4; y++)
                        oImage.SetPixel(x, y, Color.FromArgb(x, x, x));
                // The scale type must be set before SetHistogramImage.
                oHistogram.DisplayType_VerticalScale = V0100.Histogram_Ctrl.eDisplayType_VerticalScale.Abs_AutoPercent;
                oHistogram.SetHistogramImage(oImage);
                // Calling the private paint handler with a bitmap's Graphics draws the histogram
                // without a window.
                typeof(V0100.Histogram_Ctrl).GetMethod("Histogram_Ctrl_Paint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(oHistogram, new object[] { oHistogram, new PaintEventArgs(oGraphics, oHistogram.ClientRectangle) });
                // the scale's ticks climb to its top
                double[] daTicks = Field<double[]>(oHistogram, "VerticalScaleValue");
                // Ticks above zero that rise to the top show that the auto scale adapted to the
                // small percentages.
                Assert.True(daTicks[daTicks.Length - 1] > daTicks[1] && daTicks[1] > 0);
            }
        }
    }
}
