using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace IPToolLite
{
    class UdpState
    {

        public IPEndPoint e;
        public UdpClient u;
    }

    /// <summary>
    /// Single shared listener; the socket, response list and instance are static, so every caller
    /// sees the same data.
    /// </summary>
    class CudpServer
    {
        
        public static CudpServer server = null;
        static UdpClient client = null;
        public static CSystem system = CSystem.getInstance();
        protected CudpServer() { }

        /// <summary>
        /// Lazy creation is not locked, so two threads calling at once could each build an
        /// instance.
        /// </summary>
        public static CudpServer getInstance()
        {
            if (server == null)
            {
                server = new CudpServer();
            }
            return server;
        }

        /// <summary>
        /// Reports true only while the underlying socket says it is connected.
        /// </summary>
        public bool isListening
        {
            get
            {
                if (client != null && client.Client.Connected == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static List<string> ResponseList = new List<string>();

        /// <summary>
        /// Blocks forever in a receive loop, so it must run on its own thread. Closing the socket
        /// from stopListening makes Receive throw, which ends the loop through the catch.
        /// </summary>
        public void startListening()
        {
            IPEndPoint e = new IPEndPoint(IPAddress.Any,0);
            try
            {
                if (client == null)
                {
                    // The socket is created once and reused on later calls, so after stopListening
                    // closes it a new call reuses the closed client and fails.
                    client = new UdpClient(NetworkInfo.UdpPort);
                    // A 64 KiB buffer holds a burst of replies from many devices answering one
                    // broadcast.
                    client.Client.ReceiveBufferSize = 65536;

                }
                
                UdpState state = new UdpState();
                state.e = e;
                state.u = client;
                while (true)
                {
                    byte[] recvBuffer;
                    // The lock guards only this loop; fetchResponses and clearResponseList reach
                    // the list without it.
                    lock (this)
                    {
                        recvBuffer = client.Receive(ref e);
                        ResponseList.Add(Encoding.ASCII.GetString(recvBuffer));
                        Console.WriteLine(Encoding.ASCII.GetString(recvBuffer));
                    }
                 
                }
            }
            catch (Exception ex)
            {
               Console.WriteLine(ex.StackTrace);
            }


        }

        private static void ReceiveCallback(IAsyncResult ar)
        {
            IPEndPoint e = new IPEndPoint(IPAddress.Any, 0);
            UdpClient u = ((UdpState)(ar.AsyncState)).u;
            IPEndPoint remoteEP = ((UdpState)(ar.AsyncState)).e;
            UdpState state = new UdpState();
            state.e = remoteEP;
            state.u = client;
            try
            {
                byte[] recvBuffer = client.EndReceive(ar, ref remoteEP);
                ResponseList.Add(Encoding.ASCII.GetString(recvBuffer));
                Console.WriteLine(Encoding.ASCII.GetString(recvBuffer));
                
                
                client.EndReceive(ar, ref e);
            }
            catch (Exception ex)
            {
                if (ex is SocketException)
                {
                    // Error 995 is an aborted I/O operation; only then is a new receive started.
                    if (((SocketException)ex).ErrorCode == 995)
                    {
                        client.BeginReceive(new AsyncCallback(ReceiveCallback), state);
                    }
                }
                else
                {
                    Console.WriteLine(ex.Message);
                }
  
            }
 
        }




        public void stopListening()
        {
            if (client != null)
            {
                client.Close();
            }
        }

        /// <summary>
        /// Returns the live shared list, not a copy, so later replies show up in it and enumerating
        /// while receiving can throw.
        /// </summary>
        public List<String> fetchResponses()
        {
            return ResponseList;
        }
        public void clearResponseList()
        {
            ResponseList.Clear();
        }


    }
}
