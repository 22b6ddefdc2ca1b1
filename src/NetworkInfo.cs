using System;
using System.Net.NetworkInformation;

using System.Net;
using System.Net.Sockets;

namespace IPToolLite
{
    /// <summary>
    /// Holds one set of this computer's IPv4 settings, shared across the program through static
    /// members; all values stay empty strings until populateMyNetworkInfo has found a matching
    /// interface.
    /// </summary>
    class NetworkInfo//This Class is Used to Gather Network Information
    {
        private static string m_Subnet = string.Empty;
        private static string m_NetworkGateWay = string.Empty;
        private static string m_ipAddress = string.Empty;
        private static string m_ApplicationId = string.Empty;
        
        private static int m_UdpPort = 3972;

        /// <summary>
        /// Takes the first interface that is up, not loopback and has an IPv4 gateway; one without,
        /// such as a virtual or tunnel adapter, is passed over.
        /// </summary>
        public static void populateMyNetworkInfo()
        {
            
            foreach (NetworkInterface network in NetworkInterface.GetAllNetworkInterfaces())
            {

                if (network.NetworkInterfaceType != NetworkInterfaceType.Loopback && network.OperationalStatus == OperationalStatus.Up)
                {
                    bool hasGateway = false;
                    foreach (GatewayIPAddressInformation d in network.GetIPProperties().GatewayAddresses)
                    {
                        // An IPv6 gateway is skipped, since the values stored here are IPv4.
                        if (d.Address.AddressFamily != AddressFamily.InterNetwork)
                        {
                            continue;
                        }
                        hasGateway = true;
                        // With several IPv4 gateways the loop runs again and overwrites the
                        // values, so the last gateway and the IPv4 address found under it win.
                        m_NetworkGateWay = d.Address.ToString();
                        UnicastIPAddressInformationCollection UnicastIPInfoCol = network.GetIPProperties().UnicastAddresses;

                        foreach (UnicastIPAddressInformation UnicastIpInfo in UnicastIPInfoCol)
                        {

                            // Only IPv4 addresses are kept, since Subnet is filled from IPv4Mask.
                            if (UnicastIpInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                m_ipAddress = UnicastIpInfo.Address.ToString();
                                m_Subnet = UnicastIpInfo.IPv4Mask.ToString();
                                if (m_Subnet != string.Empty) 
                                {
                                        break;
                                }
                            }
                        }
                    }
                    // Stops after the first interface with an IPv4 gateway even when it had no IPv4
                    // address, leaving the fields as they were.
                    if (hasGateway)
                    {
                        break;
                    }
                }
            }

         }

        public static string Subnet
        {
            get
            {
                return m_Subnet;
            }
            set
            {
                m_Subnet = value;
            }
        }

        public static string NetworkGateWay
        {
            get
            {
                return m_NetworkGateWay;
            }
            set
            {
                m_NetworkGateWay = value;
            }
        }

        public static string IPAddress
        {
            get
            {
                return m_ipAddress;
            }
            set
            {
                m_ipAddress = value;            
            }
        }

        /// <summary>
        /// Built once on first read and then cached, so it keeps whatever IP address was known at
        /// that moment; reading it before populateMyNetworkInfo fixes it to "IPToolLite" alone.
        /// </summary>
        public static string ApplicationId
        {
            get
            {
                if (m_ApplicationId == string.Empty)
                {
                    m_ApplicationId = "IPToolLite" + m_ipAddress;
                }
                return m_ApplicationId;
            }
        }


        public static int UdpPort
        {
            get
            {
                return m_UdpPort;
            }
        }
    }
}
