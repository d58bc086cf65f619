/*
 * Unit tests that build V0101 interface values directly and check their results: record-status
 * event arguments, IPv4-to-number conversion, security exception flags and the formatted hex
 * helpers. The tests share no state and can run in any order.
 */
using System.Net;
using Xunit;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces;
using Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Interfaces.V0101;

namespace Zallevia.TORNETOR.PlugInImplementation.SBOX_M.Tests
{
    public class InterfacesTests
    {
        [Fact]
        public void RecordStatus_V0101_MapsContinuedToRecordingAndKeepsTheRestByNumber()
        {
            // RecordContinued has no twin in the base enum, so the base RecordStatus reports
            // Recording, while RecordStatus_V0101 still keeps the original value.
            var oContinued = new DeviceRecordStatus_V0101_EventArgs(null, eDevice_RecordMode.Auto, eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued);
            Assert.Equal(eDevice_RecordStatus.RecordCtrl_Recording, oContinued.RecordStatus);
            Assert.Equal(eDevice_RecordStatus_V0101.RecordCtrl_RecordContinued, oContinued.RecordStatus_V0101);

            // Downloaded is one of the other statuses, which pass into the base RecordStatus
            // unchanged by their numeric value.
            var oDownloaded = new DeviceRecordStatus_V0101_EventArgs(null, eDevice_RecordMode.Auto, eDevice_RecordStatus_V0101.Downloaded);
            Assert.Equal((int)eDevice_RecordStatus_V0101.Downloaded, (int)oDownloaded.RecordStatus);
        }

        [Fact]
        public void IPv4AddressToLong_IsLittleEndianAndZeroForOtherFamilies()
        {
            // The octets 7F 00 00 01 are read little-endian, so the first octet lands in the
            // lowest byte: 0x0100007F.
            Assert.Equal(0x0100007FL, Utils_V0101.IPV4AddressToLong(IPAddress.Parse("127.0.0.1")));
            // An IPv6 address and null both give 0 instead of throwing.
            Assert.Equal(0L, Utils_V0101.IPV4AddressToLong(IPAddress.IPv6Loopback));
            Assert.Equal(0L, Utils_V0101.IPV4AddressToLong(null));
        }

        [Fact]
        public void SecurityException_DeviceInUseIsType3()
        {
            // Only type 3 sets IsDeviceInUse; type 1 sets IsInvalidPassword instead.
            Assert.True(new SecurityException_V0101(3).IsDeviceInUse);
            Assert.False(new SecurityException_V0101(1).IsDeviceInUse);
            Assert.True(new SecurityException_V0101(1).IsInvalidPassword);
        }

        [Fact]
        public void FormatedHex_RoundTripsBigEndian()
        {
            // Big-endian: 0x01 * 256 + 0x02 = 258, and the call at 42 turns it back with ":" as
            // the separator; the group "0" at 43 is too short, so the call throws
            // ArgumentException.
            Assert.Equal(258L, Utils.FormatedHexToLong("01-02", 2));
            Assert.Equal("01:02", Utils.LongToFormatedHex(258, ":", 2));
            Assert.Throws<System.ArgumentException>(() => Utils.FormatedHexToByteArray("01-0", 2));
        }
    }
}
