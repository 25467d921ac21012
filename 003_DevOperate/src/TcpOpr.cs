/*
 * Manages TCP sessions to devices, each under a key that ConnectTCP(ip, port) builds as "ip:port".
 * ConnectTCP registers the session in ditTcpObj and SocketList and gives the key a frame queue and
 * a BlockingCollection receive buffer in DataReceive. It then starts a long-running
 * DataReceive.ProcessData task for the key and connects. CloseTCP undoes the registration for a
 * key. SetOnlineState compares the session's connection with the last recorded state and raises
 * DevReconnect or DevOffLine only when that state changes.
 */
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using AppControl;
using SuperSocket.ClientEngine;


namespace DevOperate
{
    public partial class TcpOpr
    {
        public static ConcurrentDictionary<string, AsyncTcpSession> ditTcpObj = new ConcurrentDictionary<string, AsyncTcpSession>();
        public static ConcurrentDictionary<string, Thread> ditTcpTask = new ConcurrentDictionary<string, Thread>();
        public static ConcurrentDictionary<string, Task> ditProcessTask = new ConcurrentDictionary<string, Task>();
        /// <summary>
        /// Created once per key with GetOrAdd and not removed by CloseTCP, so queued frames survive
        /// a reconnect.
        /// </summary>
        public static ConcurrentDictionary<string, ConcurrentQueue<DataFrame>> DevFrameList = new ConcurrentDictionary<string, ConcurrentQueue<DataFrame>>();
        /// <summary>
        /// Last online state per key, which SetOnlineState uses to detect changes.
        /// </summary>
        public static ConcurrentDictionary<string, bool> OnlineTestList = new ConcurrentDictionary<string, bool>();
        public static ConcurrentDictionary<string, AsyncTcpSession> SocketList = new ConcurrentDictionary<string, AsyncTcpSession>();
        public static ConcurrentDictionary<string, int> socketTdFlag = new ConcurrentDictionary<string, int>();
        public static event OffLine DevOffLine;
        public static event Reconnect DevReconnect;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnlineState(string key)
        {
            // Raises DevReconnect when the device comes online and DevOffLine when it goes offline.
            bool online = ditTcpObj.TryGetValue(key, out AsyncTcpSession session) && session.IsConnected;
            // A key seen for the first time counts as offline, so the first call with a connected
            // session raises DevReconnect. A key that CloseTCP removes while it was online raises
            // DevOffLine once.
            bool was = OnlineTestList.TryGetValue(key, out bool old) && old;
            OnlineTestList[key] = online;
            if (online && !was) DevReconnect?.Invoke(key);
            if (!online && was) DevOffLine?.Invoke(key);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AllTaskClose()
        {
            // Keys is a snapshot, so CloseTCP can remove entries while this loop runs.
            foreach (string key in ditTcpObj.Keys) CloseTCP(key);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Session_NConnected(AsyncTcpSession Session)
        {
            SetOnlineState(Session.GUID);
        }
        /// <summary>
        /// Connects to a device; its key is "ip:port".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConnectTCP(string ipAddress, int portNo)
        {
            return ConnectTCP(new AsyncTcpSession(ipAddress, portNo) { GUID = ipAddress + ":" + portNo });
        }
        /// <summary>
        /// Connects a session under its key (GUID) and starts the receive processing of that key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConnectTCP(AsyncTcpSession session)
        {
            string key = session.GUID;
            // Any existing session under the same key is closed first, so each key has only one
            // registered session.
            CloseTCP(key);
            ditTcpObj[key] = session;
            SocketList[key] = session;
            DevFrameList.GetOrAdd(key, k => new ConcurrentQueue<DataFrame>());
            // A new buffer replaces any earlier one for the key before the processing task is
            // started on it.
            DataReceive.dictReceiveBuffer[key] = new BlockingCollection<byte[]>();
            ditProcessTask[key] = Task.Factory.StartNew(() => DataReceive.ProcessData(key), TaskCreationOptions.LongRunning);
            session.NConnected += Session_NConnected;
            // When the session closes, SetOnlineState runs, so DevOffLine fires for a session that
            // was online.
            session.Closed += (s, e) => SetOnlineState(key);
            session.Connect();
            // If the session does not report being connected right after Connect, everything
            // registered for the key is torn down and false is returned.
            if (!session.IsConnected) CloseTCP(key);
            return session.IsConnected;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseTCP(string key)
        {
            // For an unknown key this removes nothing, but the online state is still updated at
            // the end.
            if (ditTcpObj.TryRemove(key, out AsyncTcpSession session))
            {
                SocketList.TryRemove(key, out _);
                session.Close();
            }
            // CompleteAdding marks the key's receive buffer as finished, so no more data can be
            // added to it.
            if (DataReceive.dictReceiveBuffer.TryRemove(key, out BlockingCollection<byte[]> frames)) frames.CompleteAdding();
            ditProcessTask.TryRemove(key, out _);
            SetOnlineState(key);
        }
    }
}
