/*
 * Runs the window and its scanning and sending code against the devices listed in devices.txt over
 * UDP, with every test class sharing one LanFixture. Each test reads devices through CSystem by
 * MAC. Tests that change a device restore it in finally. xUnit runs the tests of one collection
 * one after another, and the shared device state depends on that.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IPToolLite
{
    /// <summary>
    /// The main window, shown as the program shows it: its Load starts the listener, which stays
    /// open for every test of the collection, and the first scan fills the device list. The
    /// devices of stubs/devices.txt answer from the stand-in that stubs/lan.sh runs. The tests
    /// leave no change pending, so closing the window at the end must stop the listener, which must
    /// then start again; a failure there is reported as the collection's cleanup failure.
    /// </summary>
    public class LanFixture : IDisposable
    {
        public readonly IPToolLite Form = new IPToolLite();
        /// <summary>
        /// Every line not starting with # counts as one device and is split on single spaces. The
        /// columns are MAC, hostname, IP, mask, gateway, version and mode, in the order the device
        /// program reads them.
        /// </summary>
        public readonly string[][] Devices = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt"))
            .Where(line => !line.StartsWith("#")).Select(line => line.Split(' ')).ToArray();

        public LanFixture()
        {
            Form.Show();
            Scanner.scanDevices();
        }

        internal CDeviceInfo Device(string mode)
        {
            // Picks the first device whose mode column matches and passes its MAC column to
            // deviceDirectory. First throws when no device has that mode.
            return CSystem.getInstance().deviceDirectory(Devices.First(d => d[6] == mode)[0]);
        }

        public void Dispose()
        {
            CudpServer listener = CudpServer.getInstance();
            Form.Close();
            Probe("after close");
            // A probe sent after Close that shows up among the fetched responses would mean the
            // socket is still receiving.
            Assert.DoesNotContain("after close", listener.fetchResponses());

            // Listening again after the close takes a new socket.
            new Thread(listener.startListening) { IsBackground = true }.Start();
            // SpinUntil returns false after 5000 ms if isListening never turns true, and the
            // cleanup then fails.
            Assert.True(SpinWait.SpinUntil(() => listener.isListening, 5000));
            Probe("after restart");
            Assert.Contains("after restart", listener.fetchResponses());
            listener.stopListening();
        }

        static void Probe(string text)
        {
            using (UdpClient probe = new UdpClient())
            {
                probe.Send(Encoding.ASCII.GetBytes(text), text.Length, "127.0.0.1", NetworkInfo.UdpPort);
            }
            // Gives the listener time to receive the datagram before fetchResponses is read.
            Thread.Sleep(500);
        }
    }

    /// <summary>
    /// One LanFixture is created for every test class in the LAN collection and is disposed after
    /// the last of them.
    /// </summary>
    [CollectionDefinition("LAN")]
    public class LanCollection : ICollectionFixture<LanFixture> { }

    [Collection("LAN")]
    public class JobsTests
    {
        /// <summary>
        /// These are values of the mode column of devices.txt. The device program stores each as
        /// three bytes of memory, and FFFFFF matches what unwritten memory reads as.
        /// </summary>
        const string TcpIp = "010005", Rs232 = "040400", Neither = "FFFFFF";
        readonly LanFixture lan;

        public JobsTests(LanFixture lan)
        {
            this.lan = lan;
        }

        [Fact]
        public void StartShowsTitleWithVersionAddressColumnsAndLogo()
        {
            Assert.EndsWith(" - Version 1.0", lan.Form.Text);
            DataGridView grid = lan.Form.Controls.OfType<DataGridView>().Single();
            Assert.Equal(new[] { "Hostname", "IP address", "Subnet mask", "Default Gateway" },
                         grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText));
            Assert.NotNull(lan.Form.Controls.OfType<PictureBox>().Single().BackgroundImage);
        }

        [Fact]
        public void ScanListsEveryDeviceOnceWithItsSettings()
        {
            Scanner.scanDevices();

            // The second scan must not add entries, so the count still equals the number of
            // devices in the file.
            Assert.Equal(lan.Devices.Length, CSystem.getInstance().deviceInfo().Count);
            foreach (string[] d in lan.Devices)
            {
                CDeviceInfo device = CSystem.getInstance().deviceDirectory(d[0]);
                // Compares columns 1 to 5, in file order, against hostname, IP, mask, gateway and
                // version.
                Assert.Equal(d.Skip(1).Take(5), new[] { device.HostName, device.IpAddress, device.Subnet, device.GateWay, device.Version });
            }
        }

        [Fact]
        public void ProtocolReadTicksEachDevicesConnectionType()
        {
            Scanner.getProtocol();

            Assert.True(lan.Device(TcpIp).isIP && !lan.Device(TcpIp).isNCB);
            Assert.True(lan.Device(Rs232).isNCB && !lan.Device(Rs232).isIP);
            Assert.True(lan.Device(Neither).IsNotSupported);
        }

        [Fact]
        public void DeviceSetIsTakenByTheDevice()
        {
            CDeviceInfo device = lan.Device(TcpIp);
            string hostName = device.HostName, ip = device.IpAddress;
            try
            {
                device.HostName = "renamed";
                device.IpAddress = "10.39.72.21";
                BroadCast.SendDeviceSetMessage(device);
                // Restoring the local values means only the following scan, filled from the
                // device's reply, can make the assertion pass.
                device.HostName = hostName;
                device.IpAddress = ip;

                Scanner.scanDevices();

                Assert.Equal(new[] { "renamed", "10.39.72.21" }, new[] { device.HostName, device.IpAddress });
            }
            finally
            {
                device.HostName = hostName;
                device.IpAddress = ip;
                BroadCast.SendDeviceSetMessage(device);
                // Clears the pending flag so that closing the window at the end finds no change to
                // apply.
                device.IsIPSettingsChanged = false;
            }
        }

        [Fact]
        public void ProgramSetStoresTheConnectionType()
        {
            CDeviceInfo device = lan.Device(TcpIp);
            try
            {
                device.isNCB = true;
                BroadCast.SendProgramSetMessage(device);
                // Ticking IP clears NCB on the local object, so isNCB is true afterwards only if
                // getProtocol read the stored type back from the device.
                device.isIP = true;

                Scanner.getProtocol();

                Assert.True(device.isNCB);
            }
            finally
            {
                device.isIP = true;
                BroadCast.SendProgramSetMessage(device);
                device.IsConnectionSettingsChange = false;
            }
        }
    }
}
