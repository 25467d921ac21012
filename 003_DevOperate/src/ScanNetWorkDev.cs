/*
 * Finds devices on the network over UDP and reports them through static events. ScanStart sends a
 * search request by unicast to one IP from a new socket kept in my_socketList, and
 * StartReceive(ip) posts an asynchronous receive on that socket. Each answer passes through
 * ReceiveSocketArgs_Completed and processReceived, which copies the datagram and hands it with the
 * sender's IP to AnalyezReceiveData. That method checks the 0x55 0xAA header and, depending on the
 * command byte, builds a NetDev and raises FoundNetDeviceEvents (0x01) or GetNetDeviceParaEvents
 * (0x0F). The collections of sockets, receive arguments and reported IPs are static, so every
 * instance shares them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using AppControl;

namespace DevOperate {
    public class ScanNetWorkDev {
        private bool debug;
        /// <summary>
        /// IPs already reported through GetNetDeviceParaEvents; used under its own lock, since
        /// the receive callbacks and ScanStart reach it from several threads.
        /// </summary>
        private static List<string> listNetDevAdded = new List<string>();
        /// <summary>
        /// One UDP socket per scanned IP, keyed by that IP. ScanStart closes and replaces an
        /// earlier socket for the same IP, and clearSocket closes them all. This is a plain
        /// Dictionary shared by every instance and written from scan tasks.
        /// </summary>
        public static Dictionary<string, Socket> my_socketList;
        /// <summary>
        /// Local port that ScanStart binds every scan socket to, whatever the IP.
        /// </summary>
        public int LocalPort;
        private int RemotePort;
        public int WCHLocalPort;
        private int WCHRemotePort;
        private IPAddress m_GroupAddress_S;
        private IPEndPoint m_RemoteEP;
        private IPEndPoint WCHm_RemoteEP;
        public static ConcurrentDictionary<string, NetDev> netDevList;
        public static TaskFactory taskFactory = Task.Factory;
        public static ConcurrentQueue<NetDev> GetNetDevices = new ConcurrentQueue<NetDev>();
        /// <summary>
        /// Per-instance 2048-byte buffer given to every receive this instance posts through
        /// StartReceive(ip). processReceived copies each datagram out of it before analysis.
        /// </summary>
        private byte[] receivebuffer;
        /// <summary>
        /// Holds the receive arguments last posted for each IP. A new scan of the same IP replaces
        /// the entry.
        /// </summary>
        private static Dictionary<string, SocketAsyncEventArgs> ReceiveSocketArgsList;
        private static Dictionary<string, SocketAsyncEventArgs> SendSocketArgsList;
        /// <summary>
        /// Raised for each 0x01 answer of at least 24 bytes that splits into five or more
        /// NUL-separated fields.
        /// </summary>
        public static event NetDeviceEvents FoundNetDeviceEvents;

        /// <summary>
        /// Raised at most once per IP for each search request, and only for a 0x0F answer whose
        /// port field parses.
        /// </summary>
        public static event NetDeviceEvents GetNetDeviceParaEvents;

        public static event NetDeviceSaveParaCallBack NetDeviceSaveParaCallBackEvents;
        private string isSend;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessSent(SocketAsyncEventArgs e)
        {
        }
        
        /// <summary>
        /// Opens DevCommunicate's shared multicast socket on the local IP and the registration
        /// port, and joins the group m_GroupAddress_S on that interface. It then posts the first
        /// receive with DevCommunicate's shared arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartReceive()
        {
            try
            {
                // SoftUpdateServer.mLocalIP must be a literal IP address, because IPAddress.Parse
                // throws otherwise. The catch below swallows that exception, so no receive is
                // started.
                IPAddress mIpAddress = IPAddress.Parse(SoftUpdateServer.mLocalIP);

                DevCommunicate.multiSockets = new Socket(mIpAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                // ReuseAddress together with ExclusiveAddressUse set to false lets other sockets
                // on this host bind the same registration port. Both settings have to be made
                // before Bind, as they are here.
                DevCommunicate.multiSockets.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                DevCommunicate.multiSockets.ExclusiveAddressUse = false;
                DevCommunicate.multiSockets.Bind(new IPEndPoint(mIpAddress, CommunicateProtocol.mcastregPortNo));
                DevCommunicate.multiSockets.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(m_GroupAddress_S, mIpAddress));

                SoftUpdateServer.LocalCoIP = IPAddress.Any.ToString();
                DevCommunicate.ReceiveSocketArgs.RemoteEndPoint = new IPEndPoint(mIpAddress, (int)SoftUpdateServer.DefCommunicatePort);
                // ReceiveFromAsync returns false when the receive finishes at once. The Completed
                // event is then not raised, so the completion handler is called directly.
                if (!DevCommunicate.multiSockets.ReceiveFromAsync(DevCommunicate.ReceiveSocketArgs))
                {
                    DevCommunicate.ReceiveSocketArgs_Completed(null, DevCommunicate.ReceiveSocketArgs);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Posts an asynchronous receive on the socket that ScanStart stored for ip. The ip must
        /// already be in my_socketList, or the indexer throws KeyNotFoundException. The socket
        /// travels in UserToken so that processReceived re-arms that same socket, and the arguments
        /// are recorded in ReceiveSocketArgsList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartReceive(string ip)
        {
            // Answers come back to the socket that sent the search request to ip.
            SocketAsyncEventArgs args = new SocketAsyncEventArgs { RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0), UserToken = my_socketList[ip] };
            args.SetBuffer(receivebuffer, 0, receivebuffer.Length);
            args.Completed += ReceiveSocketArgs_Completed;
            ReceiveSocketArgsList[ip] = args;
            if (!my_socketList[ip].ReceiveFromAsync(args))
            {
                // The receive completed synchronously and Completed will not fire, so its result
                // is processed here.
                ReceiveSocketArgs_Completed(null, args);
            }
        }

        /// <summary>
        /// Handles only ReceiveFrom completions and ignores every other operation. It is the
        /// Completed handler of each per-IP argument object, and the constructor also subscribes it
        /// to DevCommunicate.Received.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReceiveSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            if (e.LastOperation == SocketAsyncOperation.ReceiveFrom) processReceived(e);
        }
        /// <summary>
        /// Parses one datagram from ip. A frame must start with 0x55 0xAA, and its third byte
        /// selects the command. Only 0x01 and 0x0F produce a device; every other command, and any
        /// shorter or non-matching frame, is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AnalyezReceiveData(byte[] receiveBuffer, int bufferLength, string ip)
        {
            if (receiveBuffer != null && bufferLength >= 3 && receiveBuffer.Length >= 3 && receiveBuffer[0] == 0x55 && receiveBuffer[1] == 0xAA)
            {
                switch (receiveBuffer[2])
                {
                    case 0x01:
                        // A 9-byte 0x01 answer is accepted but produces nothing. Lengths from 10
                        // to 23 are dropped as well.
                        if (bufferLength == 9)
                        {
                        }
                        else if (bufferLength >= 24)
                        {
                            {
                                // The whole frame is decoded as GB2312, header bytes included, and
                                // split at NUL characters. ss[0] is therefore the device name with
                                // the three header bytes decoded in front of it. It is followed by
                                // the product id, the unit/serial, the address and the baud rate
                                // name.
                                string[] ss = Encoding.GetEncoding("GB2312").GetString(receiveBuffer).Split('\0');
                                if (ss.Length < 5)
                                {
                                    // This break leaves the switch, so the frame is dropped
                                    // without raising an event.
                                    break;
                                }
                                // The NetDev is reported even when ProductId or LocalAddr fail to
                                // parse, in which case TryParse leaves them at 0. ss[2] fills both
                                // Unit and SN.
                                NetDev dev_add = new NetDev();
                                dev_add.Unit = ss[2];
                                dev_add.device_name = ss[0];
                                dev_add.BaudrateName = ss[4];
                                dev_add.SN = ss[2];
                                // Field 1 is the product; the answer's sender is the device.
                                uint.TryParse(ss[1], out dev_add.ProductId);
                                // Field 3 is the device's address.
                                byte.TryParse(ss[3], out dev_add.LocalAddr);
                                dev_add.IP = ip;
                                // Handlers run on the receive thread, before the next receive is
                                // posted for this socket.
                                if (!(FoundNetDeviceEvents == null)) FoundNetDeviceEvents(this, dev_add);
                                NetMonitor.AddString("设备名称", NetMonitor.LogLevel.Default);
                            }
                        }
                        else
                        {
                        }
                        break;
                    case 0x02:
                        break;
                    case 0x03:
                        break;
                    case 0x04:
                        break;
                    case 0x05:
                        break;
                    case 0x06:
                        break;
                    case 0x07:
                        break;
                    case 0x08:
                        break;
                    case 0x09:
                        break;
                    case 0x0A:
                        break;
                    case 0x0B:
                        break;
                    case 0x0C:
                        break;
                    case 0x0D:
                        break;
                    case 0x0E:
                        break;
                    case 0x0F:
                        // A 0x0F answer needs at least 20 bytes: the 3 header bytes, the name text
                        // starting at offset 3, and a six-byte port text at offsets 14 to 19.
                        if (bufferLength >= 20 && receiveBuffer.Length >= 20)
                        {
                            // Each IP is reported once per search request (ScanStart clears it).
                            bool flag3;
                            lock (listNetDevAdded) flag3 = !ScanNetWorkDev.listNetDevAdded.Contains(ip);
                            if (flag3)
                            {
                                // The device name is the text before the first NUL, after the
                                // 0x55 0xAA header and command bytes.
                                string text = Encoding.GetEncoding("GB2312").GetString(receiveBuffer, 3, Math.Min(bufferLength, receiveBuffer.Length) - 3).Split(new char[]
                                {
                                        '\0'
                                })[0];
                                int devPort;
                                // The port is read as six UTF-8 characters at offset 14 and must
                                // parse as an integer, with white-space padding allowed. For
                                // example, "  8000" gives 8000, while NUL padding fails the parse
                                // and the answer is dropped.
                                if (!int.TryParse(Encoding.UTF8.GetString(receiveBuffer, 14, 6), out devPort))
                                {
                                    // Leaves the switch without recording the IP, so a later
                                    // well-formed answer from the same IP can still be reported.
                                    break;
                                }
                                NetDev dev2 = new NetDev
                                {
                                    IP = ip,
                                    Port = devPort,
                                    device_name = text
                                };
                                // The IP is recorded before the event runs, and only by the
                                // first of two answers that arrive together.
                                lock (listNetDevAdded)
                                {
                                    if (listNetDevAdded.Contains(ip)) break;
                                    ScanNetWorkDev.listNetDevAdded.Add(ip);
                                }
                                bool flag4 = !(ScanNetWorkDev.GetNetDeviceParaEvents == null);
                                if (flag4)
                                {
                                    ScanNetWorkDev.GetNetDeviceParaEvents(this, dev2);
                                }
                            }
                        }
                        break;
                    case 0x10:
                        break;
                    case 0x11:
                        break;
                    default:
                        break;
                }
            }
            else
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processReceived(SocketAsyncEventArgs e)
        {
            // Per-IP arguments carry their socket in UserToken. Arguments without a Socket token
            // re-arm DevCommunicate.multiSockets instead.
            Socket socket = (e.UserToken as Socket) ?? DevCommunicate.multiSockets;
            try
            {
                // Loops for as long as ReceiveFromAsync completes synchronously, because no
                // Completed event follows in that case. When it returns true the loop ends, and
                // the next datagram arrives through the Completed handler.
                do
                {
                    // A failed receive ends the chain for this socket without re-arming it.
                    if (e.SocketError != SocketError.Success) return;
                    // The datagram is copied out because the same buffer goes straight back to the
                    // next receive.
                    byte[] data = new byte[e.BytesTransferred];
                    Buffer.BlockCopy(e.Buffer, e.Offset, data, 0, data.Length);
                    AnalyezReceiveData(data, data.Length, ((IPEndPoint)e.RemoteEndPoint).Address.ToString());
                } while (!socket.ReceiveFromAsync(e));
            }
            catch (ObjectDisposedException)
            {
                // clearSocket closed the socket: the scan is over.
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Listener()
        {
        }
        #region 扫描客户端设备
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetText(string text)
        {
        }
        /// <summary>
        /// Only the first instance creates the static collections; later instances reuse them. Each
        /// instance subscribes its own handler to DevCommunicate.Received, so every new instance
        /// adds one more handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ScanNetWorkDev()
        {
            receivebuffer = new byte[2048];
            if (my_socketList == null) my_socketList = new Dictionary<string, Socket>();
            if (netDevList == null) netDevList = new ConcurrentDictionary<string, NetDev>();
            if (ReceiveSocketArgsList == null) ReceiveSocketArgsList = new Dictionary<string, SocketAsyncEventArgs>();
            DevCommunicate.Received += ReceiveSocketArgs_Completed;
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMySocketList()
        {
        }

        /// <summary>
        /// Only makes sure taskFactory is set; it sends nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScanStart()
        {
            if(taskFactory==null) taskFactory = Task.Factory;
        }
        /// <summary>
        /// Queues the scan on taskFactory and returns at once. Any failure inside, such as bad IP
        /// text, a port already bound or a missing socket entry, is logged rather than thrown to
        /// the caller. An empty lIP binds the socket to IPAddress.Any.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ScanStart(byte[] buffer, string IP, int dPort, string lIP="")
        {
            ScanNetWorkDev.taskFactory.StartNew(() => {
                try
                {
                    // The search request goes by unicast to IP:dPort; answers return to the same socket.
                    // A new request to IP is answered anew.
                    lock (listNetDevAdded) listNetDevAdded.Remove(IP);
                    Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    // Bind throws if LocalPort is already in use on that address, because no
                    // address reuse is set. The scan then ends in the catch below.
                    socket.Bind(new IPEndPoint(lIP == "" ? IPAddress.Any : IPAddress.Parse(lIP), LocalPort));
                    // Closing the earlier socket for this IP ends its pending receive, so
                    // processReceived stops for that socket.
                    if (my_socketList.TryGetValue(IP, out Socket old)) old.Close();
                    my_socketList[IP] = socket;
                    // The receive is posted before the request is sent, so it is already waiting
                    // when the answer arrives.
                    StartReceive(IP);
                    socket.SendTo(buffer, new IPEndPoint(IPAddress.Parse(IP), dPort));
                }
                catch (Exception ex)
                {
                    NetMonitor.AddString("扫描异常" + ex.Message, NetMonitor.LogLevel.Default);
                }
            });
        }
        /// <summary>
        /// Sends one ICMP echo with a 1000 ms timeout. Any exception, such as a name that does not
        /// resolve, gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool PingIP(string DoNameOrIP)
        {
            try
            {
                return new System.Net.NetworkInformation.Ping().Send(DoNameOrIP, 1000).Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Pings one attempt after another and logs each result. Each attempt can take up to about
        /// a second, and a pingTimes of zero or less logs nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PingIPAndLog(string DoNameOrIP, int pingTimes)
        {
            for (int i = 0; i < pingTimes; i++)
            {
                NetMonitor.AddString("Ping " + DoNameOrIP + ": " + PingIP(DoNameOrIP), NetMonitor.LogLevel.Default);
            }
        }

        /// <summary>
        /// Closes and forgets every scan socket, after which their receive loops stop in
        /// processReceived. It does nothing if no instance has created the dictionary yet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void clearSocket()
        {
            if (my_socketList == null) return;
            foreach (Socket socket in my_socketList.Values) socket.Close();
            my_socketList.Clear();
        }

        /// <summary>
        /// Returns the first len bytes as hex text without separators: {0x55, 0xAA, 0x0F} with len
        /// 3 gives "55AA0F". A len larger than the array throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ByteToString(byte[] b, int len)
        {
            return BitConverter.ToString(b, 0, len).Replace("-", "");
        }
        public delegate void NetDeviceEvents(object sender, NetDev dev);
        public delegate void NetDeviceSaveParaCallBack(byte[] buffer);
    }
}
