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
        /// Reports true only while the listener's socket is open and bound to the port.
        /// </summary>
        public bool isListening
        {
            get
            {
                if (client != null && client.Client.IsBound == true)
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
                    // The socket is created on the first call after start or after stopListening,
                    // which drops the closed one; calls in between reuse it.
                    client = new UdpClient(NetworkInfo.UdpPort);
                    // A 64 KiB buffer holds a burst of replies from many devices answering one
                    // broadcast.
                    client.Client.ReceiveBufferSize = 65536;

                }
                
                while (true)
                {
                    byte[] recvBuffer;
                    // The list itself is locked for each reply, as in fetchResponses and
                    // clearResponseList, which the UI thread calls.
                    lock (this)
                    {
                        recvBuffer = client.Receive(ref e);
                        lock (ResponseList)
                        {
                            ResponseList.Add(Encoding.ASCII.GetString(recvBuffer));
                        }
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
            IPEndPoint remoteEP = ((UdpState)(ar.AsyncState)).e;
            UdpState state = new UdpState();
            state.e = remoteEP;
            state.u = client;
            try
            {
                byte[] recvBuffer = client.EndReceive(ar, ref remoteEP);
                lock (ResponseList)
                {
                    ResponseList.Add(Encoding.ASCII.GetString(recvBuffer));
                }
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
                client = null;
            }
        }

        /// <summary>
        /// Returns a copy of the shared list taken under its lock, so the caller can enumerate it
        /// while replies keep arriving; those show up in the next fetch.
        /// </summary>
        public List<String> fetchResponses()
        {
            lock (ResponseList)
            {
                return new List<String>(ResponseList);
            }
        }
        public void clearResponseList()
        {
            lock (ResponseList)
            {
                ResponseList.Clear();
            }
        }


    }
}
