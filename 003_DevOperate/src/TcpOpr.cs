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
        /// <summary>
        /// Static tables keyed per device; they are shared across the whole process, and concurrent
        /// dictionaries let session callbacks and UI threads read and write them at the same time.
        /// </summary>
        public static ConcurrentDictionary<string, AsyncTcpSession> ditTcpObj = new ConcurrentDictionary<string, AsyncTcpSession>();
        public static ConcurrentDictionary<string, Thread> ditTcpTask = new ConcurrentDictionary<string, Thread>();
        public static ConcurrentDictionary<string, Task> ditProcessTask = new ConcurrentDictionary<string, Task>();
        /// <summary>
        /// Per-device queue of received frames; ConcurrentQueue keeps arrival order for a single
        /// consumer.
        /// </summary>
        public static ConcurrentDictionary<string, ConcurrentQueue<DataFrame>> DevFrameList = new ConcurrentDictionary<string, ConcurrentQueue<DataFrame>>();
        public static ConcurrentDictionary<string, bool> OnlineTestList = new ConcurrentDictionary<string, bool>();
        public static ConcurrentDictionary<string, AsyncTcpSession> SocketList = new ConcurrentDictionary<string, AsyncTcpSession>();
        /// <summary>
        /// Integer state flag per socket key; the meaning of its values is not defined here.
        /// </summary>
        public static ConcurrentDictionary<string, int> socketTdFlag = new ConcurrentDictionary<string, int>();
        public static event OffLine DevOffLine;
        public static event Reconnect DevReconnect;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetOnlineState(string key)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AllTaskClose()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Session_NConnected(AsyncTcpSession Session)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConnectTCP(string ipAddress, int portNo)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ConnectTCP(AsyncTcpSession session)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CloseTCP(string key)
        {
        }
    }
}
