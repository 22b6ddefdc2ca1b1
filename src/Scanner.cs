/*
 * Collects device replies to UDP broadcasts and folds them into the shared CSystem directory. Each
 * public call sends requests through BroadCast and blocks the calling thread for six seconds while
 * the CudpServer listener gathers replies. processResponses then parses every buffered reply and
 * clears the buffer. Device-query replies create or update a CDeviceInfo keyed by the host read
 * from the reply's second line. Program-query replies only set the protocol on devices already in
 * the directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace IPToolLite
{
    // Scanning logic...
    class Scanner
    {

        private static CSystem system;
            
        public static void scanDevices()
        {
            BroadCast.SendDeviceGetMessage();
            // Replies arriving after this fixed wait are not parsed in this call.
            System.Threading.Thread.Sleep(6000);
            processResponses();
        }

        public static void getProtocol()
        {
            system = CSystem.getInstance();
            BindingList<CDeviceInfo> tempList = system.deviceInfo();
            // Sends one program query per listed device, so only devices found by an earlier scan
            // are reached.
            for (int i = 0; i < tempList.Count; i++) BroadCast.SendProgramGetMessage(tempList[i]);
            System.Threading.Thread.Sleep(6000);
            processResponses();
        }


        static void processResponses()
        {
            CudpServer listener = CudpServer.getInstance();
            List<string> getConnectionsResponses = listener.fetchResponses();
            // The buffer is cleared only after every fetched reply is parsed; with no replies
            // nothing is cleared.
            if (getConnectionsResponses.Count > 0)
            {
                foreach (string singleResponse in getConnectionsResponses)
                {
                    parseData(singleResponse);
                }

                listener.clearResponseList();

            }
        }
        private static void parseData(string s)
        {
            if (s.Contains("from=sublime"))
            {
              
                
                string host = string.Empty, ip = string.Empty, subnet = string.Empty, mac = string.Empty, gateway = string.Empty, protocol = string.Empty, hostname = string.Empty, version = string.Empty;
                System.Console.WriteLine(s);
                system = CSystem.getInstance();
                string[] breakIntoLines = s.Split('\n');
                if (breakIntoLines.Length < 2)
                {
                    return;
                }
                string hostNamePortion = breakIntoLines[1]; // Second line is the host line
                // Skips the seven letters of the word plus one following character. If the word is
                // missing, IndexOf gives -1 and the host is taken from index 7 on. An empty host
                // drops the reply.
                int hostStart = hostNamePortion.IndexOf("sublime") + 8;
                if (hostStart <= hostNamePortion.Length)
                {
                    host = hostNamePortion.Substring(hostStart);
                }

                if (host != String.Empty)
                {
                    if (s.Contains("device get"))
                    {
                        // Here, we can simplle search for the items we need, rather than brute force iterating through the complete list of items...                    
                        int ipPosition = -1, gatewayPosition = -1, subnetPosition = -1, hostNamePosition = -1, versionPosition = -1;
                        quickParse(breakIntoLines, out ipPosition, out gatewayPosition, out subnetPosition, out hostNamePosition, out versionPosition);

                        if (ipPosition != -1 && gatewayPosition != -1 && subnetPosition != -1 && hostNamePosition != -1)
                        {
                            ip = breakIntoLines[ipPosition].Substring(breakIntoLines[ipPosition].IndexOf("=") + 1);
                            gateway = breakIntoLines[gatewayPosition].Substring(breakIntoLines[gatewayPosition].IndexOf("=") + 1);
                            hostname = breakIntoLines[hostNamePosition].Substring(breakIntoLines[hostNamePosition].IndexOf("=") + 1);
                            subnet = breakIntoLines[subnetPosition].Substring(breakIntoLines[subnetPosition].IndexOf("=") + 1);
                            if(versionPosition != -1)
                            {
                                version = breakIntoLines[versionPosition].Substring(breakIntoLines[versionPosition].IndexOf("=") + 1);
                            }
                            if (host != String.Empty && ip != String.Empty && subnet != String.Empty && gateway != String.Empty && hostname != String.Empty)
                            {
                                try
                                {
                                    
                                    // Known hosts are updated in place. update takes gateway
                                    // before subnet, while the constructor takes subnet before
                                    // gateway.
                                    if (!system.Contains(host))
                                    {
                                        system.Add(host, new CDeviceInfo(hostname, ip, subnet, gateway, host, version));
                                    }
                                    else
                                    {
                                        CDeviceInfo systemElement = system.deviceDirectory(host);

                                        systemElement.update(hostname, ip, gateway, subnet, version);
                                    }
                                }
                                catch (Exception e)
                                {
                                    System.Console.WriteLine(e.Message);
                                }
                            }
                        }
                    }
                    else if (s.Contains("program get") && s.Contains("line=:") && !s.Contains("line=:00000001FF"))
                    {
                        //Get position first and then break it
                        int linePosition = s.IndexOf("line=:");                        
                        
                        // Takes 21 characters from "line=:", which leaves 15 after the colon; a
                        // shorter tail is ignored. Replies containing the exact line ":00000001FF"
                        // never reach here.
                        if (linePosition < 0 || linePosition + 21 > s.Length)
                        {
                            return;
                        }
                        string response_part = s.Substring(linePosition, 21);
                        string[] splitResponse = response_part.Split(':');
                        if (splitResponse.Length < 2 || splitResponse[1].Length < 14)
                        {
                            return;
                        }
                        string lineResponse = splitResponse[1];
                        // Characters 8 to 13 after the colon are compared with two fixed codes;
                        // any other value is recorded as NotSupported.
                        string protocolResponse = lineResponse.Substring(8, 6);
                        protocol = string.Empty;
                        System.Console.WriteLine(protocolResponse);
                        if (protocolResponse.Equals("010005"))
                        {
                            protocol = "IP";
                        }
                        else if (protocolResponse.Equals("040400"))
                        {
                            protocol = "Serial";
                        }
                        else
                        {
                            protocol = "NotSupported";
                        }
                        
                        system = CSystem.getInstance();
                        CDeviceInfo systemElement = system.deviceDirectory(host);
                        // Program replies for a host not already in the directory are dropped.
                        if (systemElement != null)
                        {
                            systemElement.setProtocol(protocol);
                        }

                    }
                }
            }
            
        }

        /// <summary>
        /// Records each wanted line's index by prefix, with the last match winning. It stops once a
        /// version line is seen, so a required field after it stays -1 and the reply is discarded.
        /// The gateway and hostname prefixes lack '='; a matching line without '=' makes the whole
        /// line the value.
        /// </summary>
        private static void quickParse(string[] response, out int ipos, out int gatewaypos, out int subnetpos, out int hostnamepos, out int versionpos)
        {
            ipos = gatewaypos = subnetpos = hostnamepos = versionpos = -1;
            for(int i =0; i < response.Length; i ++)
            {
                if (response[i].StartsWith("ip="))
                    ipos = i;
                else if (response[i].StartsWith("netmask="))
                    subnetpos = i;
                else if (response[i].StartsWith("gateway"))
                    gatewaypos = i;
                else if (response[i].StartsWith("hostname"))
                    hostnamepos = i;
                else if (response[i].StartsWith("version="))
                    versionpos = i;
                if (versionpos != -1)
                    break;
            }
        }
    }
}
