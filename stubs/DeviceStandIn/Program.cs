// Stand-in for the devices that IPToolLite finds and configures: they are hardware and can't be
// had here. It plays every device of a device file (stubs/devices.txt) on UDP port 3972, keeping
// their settings and memory in RAM while it runs, and answers from that state. stubs/lan.sh runs it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace DeviceStandIn
{
    class Device
    {
        public string Mac, HostName, Ip, Netmask, Gateway, Version;
        // Memory by linear address; a byte never written reads as 0xFF, as erased flash does.
        public Dictionary<int, byte> Memory = new Dictionary<int, byte>();
        // Upper 16 bits of the address, set by the extended linear address record of a program set.
        public int Segment;
    }

    static class Program
    {
        const int Port = 3972;
        const int ModeSection = 0x0040, ModeAddress = 0x03D6, ModeLength = 3;

        static void Main(string[] args)
        {
            List<Device> devices = new List<Device>();
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length < 7 || f[0].StartsWith("#"))
                {
                    continue;
                }
                Device device = new Device { Mac = f[0], HostName = f[1], Ip = f[2], Netmask = f[3], Gateway = f[4], Version = f[5] };
                byte[] mode = Hex(f[6]);
                for (int i = 0; i < ModeLength; i++)
                {
                    device.Memory[(ModeSection << 16) + ModeAddress + i] = mode[i];
                }
                devices.Add(device);
            }

            UdpClient udp = new UdpClient(Port);
            Console.WriteLine("DeviceStandIn: {0} devices on UDP port {1}", devices.Count, Port);
            while (true)
            {
                IPEndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                Dictionary<string, string> request = Parse(Encoding.ASCII.GetString(udp.Receive(ref sender)));
                string to = Field(request, "to"), from = Field(request, "from");
                if (from.StartsWith("sublime"))
                {
                    continue;
                }
                foreach (Device device in devices.Where(d => to == "*" || to == "sublime@" + d.Mac))
                {
                    string reply = Handle(device, request);
                    if (reply != null)
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(string.Format("to={0}\nfrom=sublime@{1}\nmsg={2}\n{3}\0", from, device.Mac, request["msg"], reply));
                        udp.Send(bytes, bytes.Length, new IPEndPoint(sender.Address, Port));
                    }
                }
            }
        }

        /// <summary>
        /// Carries out one request on one device and returns the reply's own lines, or null when
        /// the request takes no reply.
        /// </summary>
        static string Handle(Device device, Dictionary<string, string> request)
        {
            switch (Field(request, "msg"))
            {
                case "device get":
                    return string.Format("ip={0}\nnetmask={1}\ngateway={2}\nhostname={3}\nversion={4}\n",
                                         device.Ip, device.Netmask, device.Gateway, device.HostName, device.Version);
                case "device set":
                    device.Ip = Field(request, "ip", device.Ip);
                    device.Netmask = Field(request, "netmask", device.Netmask);
                    device.Gateway = Field(request, "gateway", device.Gateway);
                    device.HostName = Field(request, "hostname", device.HostName);
                    Console.WriteLine("DeviceStandIn: {0} set to {1} {2} {3} {4}", device.Mac, device.HostName, device.Ip, device.Netmask, device.Gateway);
                    return null;
                case "program get":
                    int address = int.Parse(Field(request, "address"));
                    int start = (int.Parse(Field(request, "section")) << 16) + address;
                    List<byte> record = new List<byte> { ModeLength, (byte)(address >> 8), (byte)address, 0 };
                    for (int i = 0; i < ModeLength; i++)
                    {
                        byte value;
                        record.Add(device.Memory.TryGetValue(start + i, out value) ? value : (byte)0xFF);
                    }
                    record.Add((byte)-record.Sum(b => b));
                    return "line=:" + string.Concat(record.Select(b => b.ToString("X2"))) + "\n";
                case "program set":
                    Apply(device, Field(request, "line"));
                    return null;
            }
            return null;
        }

        /// <summary>
        /// Applies one Intel HEX record: 04 sets the upper address, 00 stores its data bytes, 01 ends
        /// the upload. A record whose length or checksum is wrong is dropped.
        /// </summary>
        static void Apply(Device device, string line)
        {
            byte[] record = line.StartsWith(":") ? Hex(line.Substring(1)) : null;
            if (record == null || record.Length < 5 || record.Length != record[0] + 5 || (byte)record.Sum(b => b) != 0)
            {
                Console.WriteLine("DeviceStandIn: {0} dropped record {1}", device.Mac, line);
                return;
            }
            int address = (record[1] << 8) + record[2];
            switch (record[3])
            {
                case 0x04:
                    device.Segment = ((record[4] << 8) + record[5]) << 16;
                    break;
                case 0x00:
                    for (int i = 0; i < record[0]; i++)
                    {
                        device.Memory[device.Segment + address + i] = record[4 + i];
                    }
                    Console.WriteLine("DeviceStandIn: {0} stored {1} at {2:X6}", device.Mac, line.Substring(9, 2 * record[0]), device.Segment + address);
                    break;
                case 0x01:
                    device.Segment = 0;
                    break;
            }
        }

        static Dictionary<string, string> Parse(string message)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string line in message.TrimEnd('\0').Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                {
                    fields[line.Substring(0, equals)] = line.Substring(equals + 1);
                }
            }
            return fields;
        }

        static string Field(Dictionary<string, string> fields, string key, string otherwise = "")
        {
            string value;
            return fields.TryGetValue(key, out value) ? value : otherwise;
        }

        /// <summary>
        /// Bytes of a hex string, or null when it is not one.
        /// </summary>
        static byte[] Hex(string text)
        {
            try
            {
                return Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray();
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
