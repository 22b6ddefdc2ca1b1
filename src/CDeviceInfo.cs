/*
 * Holds one device's network settings for data binding: host name, IPv4 address, subnet, gateway,
 * MAC, firmware version and whether it talks over IP or Serial. Public setters raise
 * PropertyChanged and set one of two dirty flags, IsIPSettingsChanged for address fields and
 * IsConnectionSettingsChange for the protocol; each flag stays set until it is assigned false
 * through its own setter. setProtocol and update load device-reported values without marking them
 * as user changes. A version below 2.1 sets IsNotSupported, which makes the isIP and isNCB setters
 * ignore writes. Static helpers check an IPv4 address, mask and gateway together using bitwise
 * network and broadcast arithmetic.
 */
using System;
using System.Linq;
using System.Net;
using System.ComponentModel;

namespace IPToolLite
{
    internal class CDeviceInfo : INotifyPropertyChanged
    {
        private string m_subnet;
        private string m_internetAddress;
        private string m_hostName;
        private string m_macAddress;
        /// <summary>
        /// Stays null unless setProtocol or a protocol switch writes it; a new device gets
        /// "NotSupported" here only when its version is too old.
        /// </summary>
        private string m_Protocol;
        private string m_gateWay;
        private bool m_isIp;
        private bool m_isNCB;
        /// <summary>
        /// Written only by setProtocol; while true, the isIP and isNCB setters ignore every write.
        /// </summary>
        private bool m_isNotSupported;
        private bool m_isIpSettingsChanged;
        private bool m_ConnectionSettingChanged;
        private string m_version;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Values are stored without ValidateIp. Subnet comes before gateway here, while update
        /// takes gateway before subnet.
        /// </summary>
        public CDeviceInfo(string hostName,string Ip,string Subnet,string gateWay,string Mac,string version)
        {
            m_hostName = hostName;
            m_internetAddress = Ip;
            m_subnet = Subnet;
            m_gateWay = gateWay;
            // Runs before m_isIp is set to false, so for an old version setProtocol marks the
            // device not supported and that flag stays set until the device reports IP or Serial.
            processVersion(version);
            m_isIp = false;
            // Goes through the setter and raises PropertyChanged, but nothing can have subscribed
            // to a new object yet.
            Version = version;
            m_macAddress = Mac;
        }

        public string Version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
                NotifyPropertyChanged("Version");
            }
        } 

        /// <summary>
        /// isIP and isNCB mirror each other: setting one sets the other to the opposite, and the
        /// check that the value differs stops the mutual calls from recursing forever.
        /// </summary>
        public bool isIP
        {
            get
            {
                return m_isIp;
            }
            set
            {
                

                    // While the device is not supported the write is dropped silently, so isIP
                    // keeps its earlier value and no event is raised.
                    if (!IsNotSupported)
                    {
                        if (value != m_isIp)
                        {
                            m_isIp = value;
                            // This re-enters isNCB, whose call back to isIP now passes the same
                            // value and stops at the inequality check. From isNCB true, isIP =
                            // true sets m_isIp, then isNCB = false clears m_isNCB and its isIP =
                            // true does nothing.
                            this.isNCB = !m_isIp;
                            // Only a switch to IP sets the text here; a switch to false went
                            // through isNCB = true above, which set Serial.
                            if (m_isIp)
                            {
                                m_ConnectionSettingChanged = true;
                                ProtocolDataString = "IP";
                            }
                            
                            NotifyPropertyChanged("isNCB");
                            NotifyPropertyChanged("isIP");
                            NotifyPropertyChanged("ProtocolDataString");
                        }
                    }
                    
                    
                
            }
        }  

        public bool isNCB
        {
            get
            {
                return m_isNCB;
            }
            set
            {

                 

                
                if (!IsNotSupported)
                {
                    if (value != m_isNCB)
                    {
                        m_isNCB = value;
                        this.isIP = !m_isNCB;
                        // Events are raised here only when NCB becomes true, because a change to
                        // false calls isIP = true above and that setter raises the same three
                        // events.
                        if (m_isNCB)
                        {
                            m_ConnectionSettingChanged = true;
                            ProtocolDataString = "Serial";

                            NotifyPropertyChanged("isNCB");

                            NotifyPropertyChanged("isIP");
                            NotifyPropertyChanged("ProtocolDataString");

                        }
                    }
                    
                }
            }
        }

        public bool IsNotSupported
        {
            get
            {
                return m_isNotSupported;
            }
        }

        public string Subnet
        { 
            get
            {
                return m_subnet;
            }
            set
            {
                if ((m_subnet != value) && ValidateIp(value))
                {
                    m_subnet = value;
                    m_isIpSettingsChanged = true;
                    NotifyPropertyChanged("Subnet");
                }
            }
        }

        public string IpAddress
        {
            get
            {
                return m_internetAddress;
            }
            set
            {
                // Each address is checked alone here; only the static Validate checks the address,
                // mask and gateway against each other.
                if ((value != m_internetAddress) && ValidateIp(value))
                {
                    m_internetAddress = value;
                    m_isIpSettingsChanged = true;
                    NotifyPropertyChanged("IpAddress");
                }
            }

        }

        public string GateWay
        {
            get
            {
                return m_gateWay;
            }
            set
            {
                if ((m_gateWay != value) && ValidateIp(value))
                {
                    m_gateWay = value;
                    m_isIpSettingsChanged = true;
                    NotifyPropertyChanged("GateWay");
                }
            }
        }

        public string HostName
        {
            get
            {
                return m_hostName;
            }
            set
            {
                // Host names are not validated; any different string, null included, is accepted
                // and marks the IP settings dirty.
                if (m_hostName != value)
                {
                    m_hostName = value;
                    m_isIpSettingsChanged = true;
                    NotifyPropertyChanged("HostName");
                
                }
            }
        }
        public string ProtocolDataString
        {
            get
            {
                return m_Protocol;
            }
            set
            {
                // Setting the text directly marks the connection dirty but does not change isIP or
                // isNCB.
                if(value != m_Protocol)
                {
                    m_Protocol = value;
                    m_ConnectionSettingChanged = true;
                    NotifyPropertyChanged("ProtocolDataString");
                }
            }
        }

        public string Mac
        {
            get
            {
                return m_macAddress;
            }
            set
            {
                // Unlike the other setters this raises no event and sets no dirty flag.
                m_macAddress = value;
            }
        }

        public bool  IsIPSettingsChanged
        {
            get
            {
                return m_isIpSettingsChanged;
            }
            set
            {
                m_isIpSettingsChanged = value;
            }
        }

        public bool IsConnectionSettingsChange
        {
            get
            {
                return m_ConnectionSettingChanged;
            
            }
            set
            {
                m_ConnectionSettingChanged = value;
            
            }
        }

        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Applies a protocol reported by the device. m_Protocol is written first, so the
        /// ProtocolDataString write inside the isIP and isNCB setters finds no difference. If isIP
        /// already matches, the setter returns early and no event reports the new text.
        /// </summary>
        internal void setProtocol(string typeOfProtocol)
        {
            m_Protocol = typeOfProtocol;
            if (m_Protocol == "IP")
            {
                // Must be cleared before the isIP write, or the setter would ignore it.
                m_isNotSupported = false;
                isIP = true;
                isNCB = false;

            }
            else if (m_Protocol == "Serial")
            {
                m_isNotSupported = false;
                isNCB = true;
                isIP = false;
            }
            else if(m_Protocol =="NotSupported")
            {
                // Set before the two writes, so both are ignored and isIP and isNCB keep their
                // earlier values.
                m_isNotSupported = true;
                isIP = false;
                isNCB = false;
            }
            // Reached for every input, clearing the flag the setters above raised so that loading
            // is not taken as a user change. Any string other than the three names only stores the
            // text here.
            m_ConnectionSettingChanged = false;
        }

        /// <summary>
        /// Writes fields directly, skipping ValidateIp, events and dirty flags; only Version raises
        /// PropertyChanged, and its setter has no equality check, so it fires even when the version
        /// is unchanged.
        /// </summary>
        internal void update(string hostName, string Ip, string gateWay, string Subnet,string version)
        {
            m_hostName = hostName;
            m_internetAddress = Ip;
            m_subnet = Subnet;
            m_gateWay = gateWay;
            m_version = version;
            Version = version;
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException on text that is not an address, so bad input
        /// gives an exception rather than false.
        /// </summary>
        public static bool Validate(string IpAddressString, string subnetString, string gatewayString)
        {
          IPAddress IpAddress= IPAddress.Parse(IpAddressString);
          IPAddress subnet = IPAddress.Parse(subnetString);
          IPAddress gateWay = IPAddress.Parse(gatewayString);

          IPAddress broadcastAddress = GetBroadcastAddress(IpAddress, subnet);

          IPAddress networkAddress = GetAndAddress(IpAddress, subnet);

          IPAddress gatewayNetworkAddress = GetAndAddress(gateWay, subnet);

          //Check to see if the IP address is the broadcast address or the network number.

          if (IpAddress.Equals(broadcastAddress) || IpAddress.Equals(networkAddress))
          {
              return false;
          }

          //Check to see if the gateway is the host, the broadcast address or the network number.

         if (gateWay.Equals(IpAddress) || gateWay.Equals(broadcastAddress) || gateWay.Equals(networkAddress))
          {
              return false;
          }

         if (networkAddress.Equals(gatewayNetworkAddress))
         {
             return true;
         }

         return false;
        }

        public static IPAddress GetAndAddress(IPAddress IpAddress, IPAddress SubnetMask)
        {      
            byte[] ipBytes = IpAddress.GetAddressBytes();
            byte[] subnetBytes = SubnetMask.GetAddressBytes();
            byte[] andBytes = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                andBytes[i] = (byte)(ipBytes[i] & subnetBytes[i]);
            }

            return new IPAddress(andBytes);
        }

        public static IPAddress GetBroadcastAddress(IPAddress IpAddress, IPAddress SubnetMask)
        {      
            byte[] ipBytes = IpAddress.GetAddressBytes();
            byte[] subnetBytes = SubnetMask.GetAddressBytes();
            byte[] andBytes = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                // The ~ operator promotes the byte to int and flips all 32 bits, and the cast
                // keeps the low eight, so mask byte 0 becomes 255 and host byte 10 becomes 255.
                andBytes[i] = (byte)(ipBytes[i] | (~subnetBytes[i]));
            }

            return new IPAddress(andBytes);
        }

        public static bool IsUsableAddress(IPAddress IpAddress)
        {
            return ((IpAddress != null) && (!IpAddress.Equals(IPAddress.None)) && (!IpAddress.Equals(IPAddress.Any)) && (!IpAddress.Equals(IPAddress.Broadcast)));
        }
        
        private void processVersion(string version)
        {
            // An empty version leaves the device supported. Otherwise the first one or two
            // dot-separated parts must parse as short, or short.Parse throws. Versions 1.9 and 2.0
            // are not supported; 2.1 and 3.0 are.
            if (version != string.Empty)
            {
                string[] partOfVersion = version.Split('.');
                if (short.Parse(partOfVersion[0]) < 2)
                {
                    setProtocol("NotSupported");
                }
                else if (short.Parse(partOfVersion[0])==2 && short.Parse(partOfVersion[1]) < 1)
                {
                    setProtocol("NotSupported");
                }
            }
                
        }

        /// <summary>
        /// Returns false instead of throwing on text that does not parse, unlike Validate.
        /// </summary>
        private bool ValidateIp(string addressString)
        {
            bool result = false;

            IPAddress address;
            result = IPAddress.TryParse(addressString, out address);

            if (result)
            {
                result = IsUsableAddress(address);
            }

            return result;

        }

    }

}
