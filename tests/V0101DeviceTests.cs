extern alias V0101asm;

using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using SboxDevice;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using V0101 = V0101asm::Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Device.IC.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    /// <summary>The V0101 device plug-in against the device stand-in (in-process, 127.0.0.41, free ports).</summary>
    public class V0101DeviceTests : IDisposable
    {
        private readonly string m_strFolder = Path.Combine(Path.GetTempPath(), "v0101devtests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public V0101DeviceTests()
        {
            Directory.CreateDirectory(m_strFolder);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_strFolder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        /// <summary>A V0101 device stand-in on strAddress with free ports, started.</summary>
        private static SboxDeviceStandIn StartStandIn(string strAddress)
        {
            SboxDeviceOptions oOptions = new SboxDeviceOptions();
            oOptions.Address = IPAddress.Parse(strAddress);
            oOptions.DataPort = 0;
            oOptions.MessagePort = 0;
            oOptions.DiscoveryPort = 0;
            oOptions.ShellPort = 0;
            oOptions.ScriptFiles = false;
            oOptions.ApplicationVersion = new Version(1, 1, 0, 0);
            SboxDeviceStandIn oStandIn = new SboxDeviceStandIn(oOptions);
            oStandIn.Start();
            return oStandIn;
        }

        /// <summary>A device made by the plug-in manager, initialised and pointed at the stand-in.</summary>
        private V0101.Device_Device NewDevice(SboxDeviceStandIn oStandIn)
        {
            IDevice_PlugInManager itfManager = new V0101.Device_PlugInManager();
            V0101.Device_Device oDevice = (V0101.Device_Device)itfManager.CreateDevice();
            ISequenzDataList itfList = itfManager.CreateSequenceDataList();
            Assert.True(oDevice.InitializeDevice(new FakeSingleSequenz(m_strFolder, itfManager, oDevice, itfList), itfList, null, null, null));
            oDevice.DeviceNetwork_Address = oStandIn.Address.ToString();
            oDevice.DeviceNetwork_DataPort = oStandIn.DataPort;
            oDevice.DeviceNetwork_MessagePort = oStandIn.MessagePort;
            return oDevice;
        }

        /// <summary>
        /// A device made by the plug-in manager connects to the device stand-in (password, SYNCRO,
        /// LOGIN_, status, network and parameter data) and, once a viewer is registered, receives
        /// live frames pushed as -MLIVEDT messages into its live list.
        /// </summary>
        [Fact]
        public void Device_ConnectsAndReceivesLiveFrame()
        {
            using (SboxDeviceStandIn oStandIn = StartStandIn("127.0.0.41"))
            {
                V0101.Device_Device oDevice = NewDevice(oStandIn);
                try
                {
                    Assert.True(oDevice.SetDeviceOnline(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("sbox")), eSynchronisationType.OverrideInPlugIn, null, 0));
                    Assert.True(oStandIn.LoggedIn);

                    object oViewer = new object();
                    oDevice.LiveModeAutomatic_AddViewer(oViewer);
                    DateTime oEnd = DateTime.Now.AddSeconds(10);
                    while (oDevice.Live_SequenzDataList.Count == 0 && DateTime.Now < oEnd)
                        Thread.Sleep(50);
                    Assert.True(oStandIn.LiveOn);

                    ISequenzDataList itfLive = oDevice.Live_SequenzDataList;
                    lock (itfLive.SyncRoot)
                    {
                        Assert.True(itfLive.Count > 0);
                        V0101.Device_SequenzData oFrame = (V0101.Device_SequenzData)itfLive[itfLive.Count - 1];
                        Assert.InRange(oFrame.Counter, 0, oStandIn.LastLiveFrameCounter);
                        using (Bitmap oImage = oFrame.Image)
                            Assert.Equal((int)(oFrame.ImageFormat & 0xFFFF), oImage.Width);
                    }
                    oDevice.LiveModeAutomatic_RemoveViewer(oViewer);
                }
                finally
                {
                    oDevice.SetDeviceOffline(null, 0);
                }
            }
        }

        /// <summary>
        /// A trigger delay set in the settings of a device that has not been online yet reaches the
        /// device when it goes online with the project's settings (OverrideInDevice).
        /// </summary>
        [Fact]
        public void Device_OnlineWithProjectSettings_SendsTheTriggerDelaySetBefore()
        {
            using (SboxDeviceStandIn oStandIn = StartStandIn("127.0.0.42"))
            {
                V0101.Device_Device oDevice = NewDevice(oStandIn);
                oDevice.Device_Parameters_Typed.RecordTriggerDelay = 500;
                try
                {
                    Assert.True(oDevice.SetDeviceOnline(Encoding.ASCII.GetBytes(Md5Crypt.Crypt("sbox")), eSynchronisationType.OverrideInDevice, null, 0));
                    Assert.Equal(500L, oStandIn.GetParameter(0x2402));
                }
                finally
                {
                    oDevice.SetDeviceOffline(null, 0);
                }
            }
        }
    }
}
