using System.Diagnostics;
using System.Net.Sockets;

namespace DevOperate
{
    public delegate void nConnected(AsyncTcpSession session);
    public delegate void OffLine(string key);
    public delegate void Reconnect(string key);

    /// <summary>Receive flags shared by AsyncTcpSession's send/wait loop.</summary>
    public static class SrmInfo
    {
        public static volatile bool LoadPort_ContinueFlag = true;
        public static bool CheckFlag;
        public static bool CreateTaskFlag;
        public static string replyFormat = "";
    }

    public static class OperaterServerInfo
    {
        public static string LOAD_PORT_USE = "N";
    }

    public static class LoadPortFormat
    {
        public static void LP_Logger(string msg) { Trace.WriteLine(msg); }
        public static void LP_Contin_Logger(string msg) { Trace.WriteLine(msg); }
    }

    public static class SrmFormat
    {
        public static void SRM_Logger(string msg) { Trace.WriteLine(msg); }
    }

    public static class NetMonitor
    {
        public enum LogLevel { Default }
        public static void AddString(string msg, LogLevel level) { Trace.WriteLine(msg); }
    }

    public enum EventLogMessageType { 数据接受 }

    public static class EventLog
    {
        public static void AddString(string msg, EventLogMessageType type) { Trace.WriteLine(type + ": " + msg); }
    }

    /// <summary>Local address and ports of the discovery side; the address comes from the setting IP.</summary>
    public static class SoftUpdateServer
    {
        public static string mLocalIP = System.Configuration.ConfigurationManager.AppSettings["IP"] ?? "127.0.0.1";
        public static uint DefCommunicatePort;
        public static string LocalCoIP;
    }

    public static class CommunicateProtocol
    {
        public static int mcastregPortNo;
    }

    /// <summary>The group receive of ScanNetWorkDev.StartReceive(); its answers go to the scanners that listen.</summary>
    public static class DevCommunicate
    {
        public static Socket multiSockets;
        public static SocketAsyncEventArgs ReceiveSocketArgs = new SocketAsyncEventArgs();
        public static event System.EventHandler<SocketAsyncEventArgs> Received;

        static DevCommunicate()
        {
            ReceiveSocketArgs.SetBuffer(new byte[2048], 0, 2048);
            ReceiveSocketArgs.Completed += ReceiveSocketArgs_Completed;
        }

        public static void ReceiveSocketArgs_Completed(object sender, SocketAsyncEventArgs e)
        {
            Received?.Invoke(sender, e);
        }
    }

    /// <summary>A device found by discovery.</summary>
    public partial class NetDev
    {
        public string IP;
        public int Port;
        public string device_name;
        public string Unit;
        public string SN;
        public string BaudrateName;
        /// <summary>The product the device reported (its answer to 55 AA 01).</summary>
        public uint ProductId;
        /// <summary>The address the device reported (its answer to 55 AA 01).</summary>
        public byte LocalAddr;
        // The row of the known-devices table (BiultNet).
        public int ID { get; set; }
        public string DbMac { get; set; }
        public string IpAddress { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public int Isdelete { get; set; }
    }
}
