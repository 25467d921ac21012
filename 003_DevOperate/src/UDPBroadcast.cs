/*
 * Sends a device search request over UDP and logs the answers. The constructor binds one UdpClient
 * to the local port and posts an asynchronous receive. That client both sends requests to the
 * configured address and remote port and receives the replies. ReceiveCallback ends each receive,
 * logs the sender and payload in hex through EventLog, and posts the next receive, so receiving
 * goes on until the client is closed.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Collections.Concurrent;
using AppControl;

namespace DevOperate
{
    public partial class UDPBroadcast
    {
        /// <summary>
        /// When true, every non-empty datagram is logged, whoever sent it.
        /// </summary>
        public bool isBroadcastAll;
        private string multicastIP = "";//广播地址
        /// <summary>
        /// Default ports, replaced by the constructor arguments.
        /// </summary>
        private int remotePortNo = 34001;
        private int localPortNo = 12346;

        /// <summary>
        /// Same object as receiveUdpClient (see InitSocket), so closing either one closes both.
        /// </summary>
        private UdpClient sendUdpClient;
        private UdpClient receiveUdpClient;
        private IPEndPoint broadcastIpEndPoint;
        private IPEndPoint remoteIpEndPoint;
        private UdpState receiveState;
        private AsyncCallback receiveCallBack;
        /// <summary>
        /// Set to true while a datagram is logged and reset to false before the callback ends.
        /// </summary>
        public bool messageReceived = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UDPBroadcast(string ip, int rPortNo, int lPort)
        {
            multicastIP = ip;
            remotePortNo = rPortNo;
            localPortNo = lPort;
            // InitSocket must run first, because ReceiveMessage posts its receive on the client
            // created there. Binding throws if the local port is in use, and the constructor then
            // fails.
            InitSocket();
            ReceiveMessage();
        }
        #region method
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectSendBroadcast()
        {
            // The search request (55 AA 0F) goes by unicast to the configured address and port.
            SendMessage(new byte[] { 0x55, 0xAA, 0x0F });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConnectReceiveBroadcast()
        {
            ReceiveMessage();
        }
        /// <summary>
        /// Closes the one shared client, so sending stops as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseReceiveBroadcast()
        {
            receiveUdpClient.Close();
        }
        /// <summary>
        /// Closes the shared client, so receiving stops too. The pending receive callback then gets
        /// ObjectDisposedException and does not re-arm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseSendBroadcast()
        {
            sendUdpClient.Close();
        }
        /// <summary>
        /// One socket on the local port sends the requests and receives the answers to them.
        /// </summary>
        private void InitSocket()
        {
            receiveUdpClient = new UdpClient(new IPEndPoint(IPAddress.Any, localPortNo));
            sendUdpClient = receiveUdpClient;
            receiveState = new UdpState { client = receiveUdpClient, endPoint = remoteIpEndPoint };
        }
        #region Private方法
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendMessage(byte[] frame)
        {
            try
            {
                // The endpoint is rebuilt from multicastIP on each send, so an address that does
                // not parse is reported through the catch below rather than at construction.
                broadcastIpEndPoint = new IPEndPoint(IPAddress.Parse(multicastIP), remotePortNo);
                sendUdpClient.Send(frame, frame.Length, broadcastIpEndPoint);
            }
            catch (Exception e)
            {
                NetMonitor.AddString("广播SendMessage发送异常" + e.Message, NetMonitor.LogLevel.Default);
            }
        }
        //广播监听线程接收消息
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceiveMessage()
        {
            // ReceiveCallback posts the next receive after each datagram, so this call is needed
            // only to start or restart the chain.
            receiveUdpClient.BeginReceive(new AsyncCallback(ReceiveCallback), receiveState);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                // EndReceive overwrites this with the sender's address and port.
                var remoteClientEP = new IPEndPoint(IPAddress.Any, 0);

                // 接收从指定计算机传来的数据报文
                var result = receiveUdpClient.EndReceive(ar, ref remoteClientEP);

                // A datagram is logged when it comes from the local IP and DefCommunicatePort,
                // when messageReceived is false, or when isBroadcastAll is set. An empty payload
                // is never logged.
                if (remoteClientEP.Address != null && (

                    ((SoftUpdateServer.mLocalIP == remoteClientEP.Address.ToString()) && (SoftUpdateServer.DefCommunicatePort == remoteClientEP.Port)) || !this.messageReceived || isBroadcastAll
                   ))
                {
                    if ((result != null) && (result.Length > 0))
                    {
                        this.messageReceived = true;
                        EventLog.AddString("IP：" + remoteClientEP.Address + "BufferData:  0x" + ScanNetWorkDev.ByteToString(result, result.Length), EventLogMessageType.数据接受);
                    }
                    this.messageReceived = false;
                }
            }
            catch (ObjectDisposedException e)
            {
                // The receive socket has been closed, so no further receive can be started.
                NetMonitor.AddString("接收数据异常" + e.Message, NetMonitor.LogLevel.Default);
                return;
            }
            catch (Exception e)
            {
                NetMonitor.AddString("接收数据异常" + e.Message, NetMonitor.LogLevel.Default);
                // After an exception is logged, ReceiveMessage below still runs, so the
                // listener keeps receiving.
            }
            // 继续等待从远端发送过来的信息
            ReceiveMessage();
        }
        #endregion
        #endregion
    }
}
