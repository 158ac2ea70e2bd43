/*
 * Feeds option and value pairs to ScanDeviceInfo.FromCmdLine and checks what Validate,
 * IsValidCommandLineDevice and the parsed fields report.
 */
using Calterel.Gui.Controller;
using Xunit;

namespace ScanCenter.Tests
{
    /// Command-line device selection (/f, /ip) as App reads it.
    public class ScanDeviceInfoTests
    {
        /// <summary>
        /// Arguments are taken in option and value pairs. Because the loop needs i + 1 &lt; Length,
        /// a trailing unpaired argument is skipped: ("/f", "x", "/ip") makes just one call.
        /// </summary>
        private static bool Validate(params string[] args)
        {
            ScanDeviceInfo info = new ScanDeviceInfo();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                info.FromCmdLine(args[i], args[i + 1]);
            }
            return info.Validate();
        }

        [Fact]
        public void NameAndIpv4AreAccepted()
        {
            ScanDeviceInfo info = new ScanDeviceInfo();
            // The option is matched regardless of case, so "/F" sets the friendly name.
            info.FromCmdLine("/F", "Office scanner");
            info.FromCmdLine("/ip", "127.0.0.1");
            Assert.True(info.Validate());
            Assert.True(info.IsValidCommandLineDevice);
            Assert.Equal("Office scanner", info.FriendlyName);
            Assert.Equal("127.0.0.1", info.IpV4);
        }

        [Fact]
        public void InvalidSetsAreRejected()
        {
            // A name is required and must not be empty. An address alone, an IPv6 address or text
            // that is not an address all fail, while a name alone passes.
            Assert.False(Validate("/f", ""));
            Assert.False(Validate("/ip", "127.0.0.1"));
            Assert.False(Validate("/f", "Office scanner", "/ip", "::1"));
            Assert.False(Validate("/f", "Office scanner", "/ip", "not-an-address"));
            Assert.True(Validate("/f", "USB scanner"));
        }

        [Fact]
        public void UnknownOptionSelectsNoDevice()
        {
            ScanDeviceInfo info = new ScanDeviceInfo();
            // An unknown option leaves the device not valid, even without a call to Validate.
            info.FromCmdLine("/x", "value");
            Assert.False(info.IsValidCommandLineDevice);
        }
    }
}
