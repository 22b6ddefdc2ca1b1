/*
 * Checks rules that CDeviceInfo enforces without any network traffic: which address, mask and
 * gateway combinations Validate accepts, that the address setters ignore unusable text, that
 * firmware below 2.1 counts as not supported, and that the two connection types exclude each
 * other. Each test builds its own device through Device, so the tests share no state.
 */
using Xunit;

namespace IPToolLite
{
    public class DeviceRulesTests
    {
        static CDeviceInfo Device(string version)
        {
            return new CDeviceInfo("host", "10.39.72.11", "255.255.255.0", "10.39.72.254", "AA", version);
        }

        [Fact]
        public void ValidateAcceptsAHostInItsSubnetAndRejectsBadCombinations()
        {
            Assert.True(CDeviceInfo.Validate("10.39.72.11", "255.255.255.0", "10.39.72.254"));
            Assert.False(CDeviceInfo.Validate("10.39.72.0", "255.255.255.0", "10.39.72.254"));
            Assert.False(CDeviceInfo.Validate("10.39.72.255", "255.255.255.0", "10.39.72.254"));
            Assert.False(CDeviceInfo.Validate("10.39.72.11", "255.255.255.0", "10.39.72.11"));
            Assert.False(CDeviceInfo.Validate("10.39.72.11", "255.255.255.0", "10.39.73.1"));
        }

        [Fact]
        public void AddressSettersDropTextThatIsNotAUsableAddress()
        {
            CDeviceInfo device = Device("2.1");

            device.IpAddress = "not an address";
            device.Subnet = "255.255.255.255";
            device.GateWay = "0.0.0.0";

            Assert.Equal(new[] { "10.39.72.11", "255.255.255.0", "10.39.72.254" }, new[] { device.IpAddress, device.Subnet, device.GateWay });
            Assert.False(device.IsIPSettingsChanged);
        }

        [Fact]
        public void FirmwareBelowTwoPointOneIsNotSupportedAndKeepsItsConnectionType()
        {
            Assert.True(Device("1.9").IsNotSupported);
            CDeviceInfo old = Device("2.0");
            Assert.True(old.IsNotSupported);
            Assert.False(Device("2.1").IsNotSupported);

            // On an unsupported device both ticks are expected to have no effect, and no
            // connection change should be recorded.
            old.isIP = true;
            old.isNCB = true;
            Assert.False(old.isIP || old.isNCB || old.IsConnectionSettingsChange);
        }

        [Fact]
        public void TickingOneConnectionTypeClearsTheOther()
        {
            CDeviceInfo device = Device("2.1");

            device.isIP = true;
            Assert.False(device.isNCB);
            device.isNCB = true;
            Assert.False(device.isIP);
            Assert.True(device.IsConnectionSettingsChange);
        }
    }
}
