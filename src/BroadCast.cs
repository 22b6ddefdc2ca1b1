/*
 * Builds newline-separated key=value text messages and broadcasts each as a UDP datagram. The
 * public Send* methods refresh NetworkInfo, then build a message list with a create* method, then
 * hand the list to Send. Every message names its sender by the local IPAddress and ends with a NUL
 * character. A message goes either to "*" or to one device by its Mac. Send holds a socket only
 * for the length of one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace IPToolLite
{
    class BroadCast
    {
        
        /// <summary>
        /// The messages are built before the port and address are read, because
        /// CreateBroadCastMessage is what calls NetworkInfo.populateMyNetworkInfo.
        /// </summary>
        public static void SendDeviceGetMessage()
        {
            List<string> messages = BroadCast.CreateBroadCastMessage();

            int port = NetworkInfo.UdpPort;
            string myIpAddress = NetworkInfo.IPAddress;
            Send(myIpAddress, port, System.Net.IPAddress.Broadcast, messages);

        }
       
        /// <summary>
        /// A null device sends nothing. The device's current field values become the new settings.
        /// </summary>
        public static void SendDeviceSetMessage(CDeviceInfo device)
        {
            if (device != null)
            {
                // Refreshes NetworkInfo before the port and address are read, and before
                // createDeviceSetMessage reads IPAddress for its from field.
                NetworkInfo.populateMyNetworkInfo();
                int port = NetworkInfo.UdpPort;
                string myIpAddress = NetworkInfo.IPAddress;
                List<string> message = createDeviceSetMessage(device);
                Send(myIpAddress, port, System.Net.IPAddress.Broadcast, message);
            }
        }
        
        /// <summary>
        /// Refreshes NetworkInfo itself and returns a list holding one "device get" message
        /// addressed to "*".
        /// </summary>
        public static List<string> CreateBroadCastMessage()
        {
            List<string> lstOfMessages = new List<string>();
            StringBuilder sbDevice = new StringBuilder();
            StringBuilder sbIp = new StringBuilder();
            NetworkInfo.populateMyNetworkInfo();
            string appId = NetworkInfo.ApplicationId;
            String sendingAddress = String.Empty;
            String recipientAddress = String.Empty;

            sendingAddress = NetworkInfo.IPAddress;
            recipientAddress = "*";

            sbDevice.AppendFormat("to={0}\nfrom={1}\nmsg=device get\n\0", recipientAddress, sendingAddress);

            sbIp.AppendFormat("to={0}\nfrom={1}\nmsg=ip get\n\0", recipientAddress, sendingAddress);
            lstOfMessages.Add(sbDevice.ToString());
            
            return lstOfMessages;
        }

        


        /// <summary>
        /// Does not refresh NetworkInfo, so the from field is whatever the last
        /// populateMyNetworkInfo call left. SendDeviceSetMessage does that refresh first. Returns
        /// one message with bootprotocol fixed to static, followed by the device's ip, netmask,
        /// gateway and hostname.
        /// </summary>
        public static List<string> createDeviceSetMessage(CDeviceInfo IpDevice)
        {
            List<string> lst = new List<string>();

            StringBuilder sbIp = new StringBuilder();
            
                string sendingAddress = NetworkInfo.IPAddress;
                sbIp.AppendFormat("to={0}\n", GetToField(IpDevice));
                sbIp.AppendFormat("from={0}\n", sendingAddress);
                sbIp.AppendFormat("msg={0}\n", "device set");

                sbIp.AppendFormat("bootprotocol=static\n");
                sbIp.AppendFormat("ip={0}\n", IpDevice.IpAddress);
                sbIp.AppendFormat("netmask={0}\n", IpDevice.Subnet);
                sbIp.AppendFormat("gateway={0}\n", IpDevice.GateWay);
                
                sbIp.AppendFormat("hostname={0}\n", IpDevice.HostName);
                // The trailing NUL ends the message, as in the other builders.
                sbIp.AppendFormat("\0");
                lst.Add(sbIp.ToString());

            return lst;
        }

        /// <summary>
        /// Addresses one device through a fixed prefix joined to its Mac, where the broadcast
        /// message uses "*".
        /// </summary>
        private static String GetToField(CDeviceInfo IpDevice)
        {
            return "sublime@" + IpDevice.Mac;
        }

        /// <summary>
        /// An empty list returns before any socket is made. Otherwise each non-empty message is
        /// sent in list order as one ASCII datagram to the broadcast endpoint. Any exception is
        /// printed rather than thrown, and the finally block closes the socket on every path.
        /// </summary>
        public static void Send(string LocalIpAddress, int udpPort, System.Net.IPAddress Broadcast, List<string> MessageList)
        {

            if (MessageList.Count == 0)
            {
               return;
            }

            IPAddress localIP = IPAddress.Parse(LocalIpAddress);

            UdpClient client = new UdpClient();
            // Broadcasting must be enabled before sending to a broadcast address.
            client.EnableBroadcast = true;

            int delayTime = 2000;
            try
            {
                IPEndPoint ip = new IPEndPoint(Broadcast, NetworkInfo.UdpPort);

                String[] Message = MessageList.ToArray();
                if (client != null)
                {
                    for (int i = 0; i < Message.Length; i++)
                    {
                        string msg = Message[i];
                        if (!string.IsNullOrEmpty(msg))
                        {
                            client.Send(Encoding.ASCII.GetBytes(msg), Encoding.ASCII.GetBytes(msg).Length, ip);
                            // Pauses 2000 ms only between messages. With three messages it sleeps
                            // after the first and second but not the third, then adds the final
                            // 1000 ms, so the call takes about 5000 ms. An empty message is
                            // skipped along with its pause.
                            if (i < Message.Length - 1)
                            {
                                Thread.Sleep(delayTime);
                            }
                        }
                    }
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            finally
            {
                if (client != null)
                {
                    client.Close();
                }
            }
        }

        /// <summary>
        /// Same shape as SendDeviceSetMessage: a null device sends nothing, and NetworkInfo is
        /// refreshed before the message is built.
        /// </summary>
        internal static void SendProgramGetMessage(CDeviceInfo device)
        {
            if (device != null)
            {
                NetworkInfo.populateMyNetworkInfo();
                int port = NetworkInfo.UdpPort;
                string myIpAddress = NetworkInfo.IPAddress;
                List<string> message = createProgramGetMessage(device);
                Send(myIpAddress, port, System.Net.IPAddress.Broadcast, message);
            }
        }
        /// <summary>
        /// Builds one "program get" message for the device and also prints it to the console.
        /// </summary>
        private static List<string> createProgramGetMessage(CDeviceInfo IpDevice)
        {
            List<string> lst = new List<string>();

            StringBuilder sbIp = new StringBuilder();
            string sendingAddress = NetworkInfo.IPAddress;
            int address = 0x3D6;
            int section = 64;
            sbIp.AppendFormat("to={0}\n", GetToField(IpDevice));
            sbIp.AppendFormat("from={0}\n", sendingAddress);
            sbIp.AppendFormat("msg={0}\n", "program get");
            sbIp.AppendFormat("section={0}\n", section);
            // AppendFormat writes the int in decimal, so 0x3D6 appears as address=982.
            sbIp.AppendFormat("address={0}\n\0", address);

            lst.Add(sbIp.ToString());
            Console.WriteLine(sbIp.ToString());
            return lst;
        }

        internal static void SendProgramSetMessage(CDeviceInfo device)
        {
            if (device != null)
            {
                NetworkInfo.populateMyNetworkInfo();
                int port = NetworkInfo.UdpPort;
                string myIpAddress = NetworkInfo.IPAddress;
                List<string> message = createProgramSetMessage(device);
                Send(myIpAddress, port, System.Net.IPAddress.Broadcast, message);
            }
        }
        /// <summary>
        /// Returns three "program set" messages, and Send transmits them in this order 2000 ms
        /// apart. The first and last lines are fixed. Every line value begins with ':'.
        /// </summary>
        private static List<string> createProgramSetMessage(CDeviceInfo IpDevice)
        {
            List<string> msg = new List<string>();

            StringBuilder sbIp = new StringBuilder();
            string sendingAddress = NetworkInfo.IPAddress;
            var extendedAddressPacket = ":020000040040BA";

            
            sbIp.AppendFormat("to={0}\n", GetToField(IpDevice));
            sbIp.AppendFormat("from={0}\n", sendingAddress);
            sbIp.AppendFormat("msg={0}\n", "program set");
            sbIp.AppendFormat("line={0}\n\0", extendedAddressPacket);
            msg.Add(sbIp.ToString());

           

            StringBuilder sbIp1 = new StringBuilder();
           


            sbIp1.AppendFormat("to={0}\n", GetToField(IpDevice));
            sbIp1.AppendFormat("from={0}\n", sendingAddress);
            sbIp1.AppendFormat("msg={0}\n", "program set");
            string packetString = string.Empty;
            // Only the second message depends on the device, choosing one of two fixed lines by
            // isIP.
            if (IpDevice.isIP)
            {
                packetString = ":0303D6000100051E";
            }
            else
            {
                packetString = ":0303D6000404001C";
            }



            sbIp1.AppendFormat("line={0}\n\0", packetString);
            msg.Add(sbIp1.ToString());


            StringBuilder sbIp2 = new StringBuilder();
            String endOfProgramSetPacket = "00000001FF";

            sbIp2.AppendFormat("to={0}\n", GetToField(IpDevice));
            sbIp2.AppendFormat("from={0}\n", sendingAddress);
            sbIp2.AppendFormat("msg={0}\n", "program set");
            // The format adds the leading ':' here, because endOfProgramSetPacket is stored
            // without it, unlike the other two line values.
            sbIp2.AppendFormat("line=:{0}\n\0", endOfProgramSetPacket);
            msg.Add(sbIp2.ToString());

            return msg;
        }
        
    }
}
